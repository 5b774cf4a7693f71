/*
 * Builds a four-vertex quad for a line between two hexes, raised above the board by a height that
 * grows with distance. It carries per-line settings in the mesh's uv2, colour, normal and tangent
 * channels. UpdateMesh destroys the filter's current shared mesh and assigns a new one built from
 * this component's fields.
 */
using UnityEngine;
using Prosper;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class HarvestNodeLine : MonoBehaviour
{
    private static float _minHeight = 0.2f;
    private static float _maxHeight = 50.0f;
    private static float _distance = 1000.0f;

    /// <summary>
    /// Static scratch array that every call overwrites before assigning it to a mesh.
    /// </summary>
    private static readonly Vector3[] _vertices = new Vector3[]
    {
        Vector3.zero,
        Vector3.zero,
        Vector3.zero,
        Vector3.zero
    };
    
    private static readonly Vector2[] _uvs = new Vector2[]
    {
        Vector2.zero,
        Vector2.up,
        Vector2.right,
        Vector2.one
    };
    
    /// <summary>
    /// Two triangles, 0-1-2 and 1-2-3, span the quad's four vertices.
    /// </summary>
    private static readonly int[] _triangles = new int[]
    {
        0,1,2, 1,2,3
    };

    public HexIndex From;
    public HexIndex To;
    public float Speed;
    public Color Color;
    public float LineIndex;
    public float LinesCount;
    private MeshFilter _meshFilter;
    internal MeshFilter MeshFilter => _meshFilter ?? (_meshFilter = GetComponent<MeshFilter>());

    public void UpdateMesh()
    {
	    // Destroying the previous shared mesh first keeps repeated updates from piling up meshes.
	    Destroy(MeshFilter.sharedMesh);
        var mesh = CreateArcMesh(From, To, Speed, Color, LineIndex, LinesCount);
        if (Application.isPlaying)
        {
            MeshFilter.mesh = mesh;   
        }
        else
        {
            MeshFilter.sharedMesh = mesh;
        }
    }
    
    public static Mesh CreateArcMesh(HexIndex fromHex, HexIndex toHex, float speed, Color color, float lineIndex, float linesCount)
    {
        var mesh = new Mesh();
        var start = _XHexIndex.ToVector3(fromHex);
        var end = _XHexIndex.ToVector3(toHex);
        var delta = end - start;
        var dir = delta.normalized;
        var distance = delta.magnitude;
        // E.g. distance 500 gives progress 0.5 and height 25.1; distances of 1000 or more give the
        // full 50.
        var distanceProgress = Mathf.Clamp01(distance / _distance);
        var height = Mathf.Lerp(_minHeight, _maxHeight, distanceProgress);
        // E.g. distance 0.3 first gives about 0.215, which is capped to 0.15. When the two hexes
        // coincide, the height becomes 0.
        height = Mathf.Min(distance * 0.5f, height); // clamp the height by the distance, so that at least the from/to points are still linear
        var up = Vector3.up * height;

        _vertices[0] = start + up;
        _vertices[1] = start + up;
        _vertices[2] = end + up;
        _vertices[3] = end + up;
        // Start-side vertices carry the reversed direction and end-side vertices the direction
        // itself; equal hexes give a zero direction.
        var normals = new[]
        {
            -dir,
            -dir,
            dir,
            dir
        };
        // A default Bounds is centred at the origin with zero size, so after the Encapsulate calls
        // the origin lies inside the bounds too.
        var bounds = new Bounds();
        bounds.Encapsulate(start);
        bounds.Encapsulate(start + up);
        bounds.Encapsulate(end);
        bounds.Encapsulate(end + up);

        mesh.vertices = _vertices;
        mesh.uv = _uvs;

        // pass settings as UV2
        var uv2 = new Vector2[_vertices.Length];
        var colors = new Color[_vertices.Length];
        var uv3 = new Vector4[_vertices.Length];
        var center = Vector3.Lerp(start, end, 0.5f);
        // Tangents carry the midpoint's x and z, the speed, and half the distance; uv2 carries the
        // line's index and count.
        var uv3Vector = new Vector4(center.x, speed, center.z, distance * .5f);
        var uv2Vector = new Vector2(lineIndex, linesCount);
        for (int i = 0; i < _vertices.Length ; i++)
        {
            uv2[i] = uv2Vector;
            colors[i] = color;
            uv3[i] = uv3Vector;
        }
        mesh.uv2 = uv2;
        mesh.colors = colors;
        
        mesh.normals = normals;
        mesh.tangents = uv3;

        mesh.triangles = _triangles;
        mesh.bounds = bounds;
        return mesh;
    }
}
