using UnityEngine;

namespace Assets.Scripts
{
    /// <summary>
    /// Base of the star and planet visuals: the body's radius and the billboard quad that shows it.
    /// The billboard shader reads its parameters from the quad's vertex colours and size data, not
    /// from the material.
    /// </summary>
    public class CelestialBodyVisuals : MonoBehaviour
    {
        public float Radius = 1;
        public MeshFilter BillboardMeshFilter;

        private static readonly Vector3[] _quadVertices = { new Vector3(-.5f, 0, -.5f), new Vector3(.5f, 0, -.5f), new Vector3(-.5f, 0, .5f), new Vector3(.5f, 0, .5f) };
        private static readonly Vector2[] _quadUVs = { Vector2.zero, Vector2.right, Vector2.up, Vector2.one };
        private static readonly int[] _quadTris = { 0, 2, 1, 1, 2, 3 };

        /// <summary>
        /// A unit quad centred on the body whose four corners carry the colour.
        /// </summary>
        protected Mesh CreateBillboardQuad(Color color)
        {
            return CreateBillboardQuad(color, new Vector4(Radius, 0, 0, 0));
        }

        /// <summary>
        /// As above, with the size data (radius and the extra extents of corona or light) on every
        /// corner's tangent.
        /// </summary>
        protected Mesh CreateBillboardQuad(Color color, Vector4 sizeData)
        {
            return new Mesh
            {
                vertices = (Vector3[])_quadVertices.Clone(),
                uv = (Vector2[])_quadUVs.Clone(),
                triangles = (int[])_quadTris.Clone(),
                colors = new[] { color, color, color, color },
                tangents = new[] { sizeData, sizeData, sizeData, sizeData },
            };
        }
    }
}
