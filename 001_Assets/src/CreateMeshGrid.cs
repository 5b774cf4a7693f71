/*
 * Builds a flat GridSize by GridSize grid of quads on the XZ plane, scaled to fill the unit
 * square, and gives it to this object's MeshFilter. Update acts as a one-shot trigger that also
 * runs in the editor. Each quad has four vertices of its own and the full 0 to 1 UV range.
 */
using UnityEngine;

/// <summary>A class that generates a mesh grid</summary>
[ExecuteInEditMode]
public class CreateMeshGrid : MonoBehaviour
{
    //Editor fields
    /// <summary>Flag to create the mesh now</summary>
    public bool CreateMeshNow;
    /// <summary>The number of vertexes to create</summary>
    public int GridSize = 10;

    Vector3[] quadVertices = new Vector3[]
    {
        Vector3.zero, Vector3.right, Vector3.forward, Vector3.forward + Vector3.right
    };
    Vector2[] quadUVs = new Vector2[]
    {
        Vector2.zero, Vector2.right, Vector2.up, Vector2.one
    };
    int[] quadTris = new int[]
    {
        0, 2, 1, 1, 2, 3
    };

    /// <summary>Update the mesh on Update()</summary>
    private void Update()
    {
        if (!CreateMeshNow)
            return;

        //Set our Mesh filter typically.
        if (Application.isPlaying)
        {
            GetComponent<MeshFilter>().mesh = CreateMesh();
        }
        else
        {
            // Outside play mode the shared mesh is set, because reading mesh in the editor would
            // make a per-object copy.
            GetComponent<MeshFilter>().sharedMesh = CreateMesh();
        }
        CreateMeshNow = false;
    }

    /// <summary>Creates the actual mesh</summary>
    private Mesh CreateMesh()
    {
        Mesh mesh = new Mesh();

        Vector3[] vertices = new Vector3[GridSize * GridSize * 4];
        Vector2[] uvs = new Vector2[GridSize * GridSize * 4];
        int[] triangles = new int[GridSize * GridSize * 2 * 3];

        for (int xi = 0; xi < GridSize; xi++)
        {
            for (int yi = 0; yi < GridSize; yi++)
            {
                int quadIndex = xi * GridSize + yi;
                for (int i = 0; i < 4; i++)
                {
                    // For GridSize 10, quad xi=2, yi=3 has index 23, fills vertices 92 to 95, and
                    // its first corner lands at (0.2, 0, 0.3).
                    vertices[quadIndex * 4 + i] = (Vector3.right * xi + Vector3.forward * yi + quadVertices[i]) / GridSize;
                    uvs[quadIndex * 4 + i] = quadUVs[i];
                }
            }
        }

        for (int i = 0; i < GridSize * GridSize; i++)
        {
            for (int j = 0; j < 6; j++)
            {
                // Shifts the template triangles onto this quad's own four vertices, so quad 1 gets
                // 4,6,5,5,6,7.
                triangles[i * 6 + j] = i * 4 + quadTris[j];
            }
        }

        mesh.vertices = vertices;
        mesh.uv = uvs;
        mesh.triangles = triangles;

        mesh.RecalculateBounds();
        return mesh;
    }
}
