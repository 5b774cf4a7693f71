/*
 * Builds meshes of separate quads whose vertices all sit at the origin, so the UVs and tangents
 * are the only data that tell quads apart. In edit mode or play mode, Update rebuilds the mesh
 * whenever CreateMeshNow is set, and Start sets it once. The grid overload gives each quad a
 * random tangent; the count overload gives quad q the tangent (q,q,q,q).
 */
using System;
using Assets.Code.Components.Helpers;
using UnityEngine;


[ExecuteInEditMode]
public class CreateTilingMesh : MonoBehaviour {
    public bool  CreateMeshNow;
    public int   GridSize = 10;

    static readonly Vector2[] quadUVs = new[] { Vector2.zero, Vector2.right, Vector2.up, Vector2.one };
    /// <summary>
    /// Two triangles over corners 0=(0,0), 1=(1,0), 2=(0,1), 3=(1,1) in UV space; quad i adds 4i,
    /// so quad 1 uses 4,6,5,5,6,7.
    /// </summary>
    static readonly int[] quadTris = new[] { 0, 2, 1, 1, 2, 3 };
    Vector3[] quadVertices = new[] { Vector3.zero, Vector3.right, Vector3.forward, Vector3.forward + Vector3.right };

    void Start() {
        this.CreateMeshNow = true;
    }
    void Update() {

        if( !this.CreateMeshNow)
            return;

        // Play mode assigns through mesh and edit mode through sharedMesh; either way the filter
        // gets the newly built mesh.
        if( Application.isPlaying)
            this.GetComponent<MeshFilter>().mesh = CreateMesh(this.GridSize, this.transform); // Using a copy of the mesh
        else
            this.GetComponent<MeshFilter>().sharedMesh = CreateMesh(this.GridSize, this.transform);

        // Cleared so the mesh is rebuilt once per request, not every frame.
        this.CreateMeshNow = false;
    }

    /// <summary>
    /// Allocates four vertices and six indices per cell: gridSize 10 gives 400 vertices and 600
    /// indices.
    /// </summary>
    public static Mesh CreateMesh(int gridSize, Transform boundsCentertransform) {
        var mesh = new Mesh();

        var verts = new Vector3[gridSize * gridSize * 4];
        var tangents = new Vector4[gridSize * gridSize * 4];
        var uvs = new Vector2[gridSize * gridSize * 4];
        var tris = new int[gridSize * gridSize * 2 * 3];

        for( var x = 0; x < gridSize; x++) {
            for( var z = 0; z < gridSize; z++) {

                // Quads are numbered row by row: in a 10 grid, x=2, z=3 is quad 23 and owns
                // vertices 92 to 95.
                var quadIndex = (x * gridSize) + z;
                // One random tangent per quad, shared by its four corners.
                var v4 = new Vector4(UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f));
                
                for( var i = 0; i < 4; i++) {
                    var vertIndex = (quadIndex * 4) + i;
                    verts[vertIndex] = Vector3.zero;
                    tangents[vertIndex] = v4;
                    uvs[vertIndex] = quadUVs[i];
                }
            }
        }

        // Fill quad tris
        for( var i = 0; i < gridSize * gridSize; i++)
            for( var j = 0; j < 6; j++)
                tris[(i * 6) + j] = (i * 4) + quadTris[j];

        mesh.vertices = verts;
        mesh.tangents = tangents;
        mesh.uv = uvs;
        mesh.triangles = tris;

        // Bounds are a fixed 10-unit box at the transform's world position, not taken from the
        // vertices, which are all at the origin.
        mesh.bounds = new Bounds(boundsCentertransform.position, Vector3.one * 10);

        return mesh;
    }
    
    public static Mesh CreateMesh(int count) {
        // Counts above 10000 are warned about and clamped, which keeps 40000 vertices under the
        // 65535 limit of 16-bit mesh indices.
        if( count > 10000)
            Debug.LogWarning("Vertex count is over the allowed limit: " + count);

        count = Math.Min(count, 10000);

        var mesh = new Mesh();

        var verts = new Vector3[count * 4];
        var tangents = new Vector4[count * 4];
        var uvs = new Vector2[count * 4];
        var tris = new int[count * 2 * 3];

        for( var q = 0; q < count; q++) {
            // Quad 3 gets tangent (3,3,3,3), so each quad carries its own index.
            var v4 = Vector4.one * q;

            for( var i = 0; i < 4; i++) {
                var vI = (q * 4) + i;
                verts[vI] = Vector3.zero;
                tangents[vI] = v4;
                uvs[vI] = quadUVs[i];
            }
        }

        for( var q = 0; q < count; q++)
            for( var i = 0; i < 6; i++)
                tris[(q * 6) + i] = (q * 4) + quadTris[i];

        mesh.vertices = verts;
        mesh.tangents = tangents;
        mesh.uv = uvs;
        mesh.triangles = tris;

        // A 10-unit box at the local origin, whatever the count.
        mesh.bounds = new Bounds(Vector3.zero, Vector3.one * 10);

        return mesh;
    }
}
