// Stand-in for the engine's Mesh and TextAsset: a mesh holds the vertex data set on it and computes
// its bounds; a text asset holds a file's text.
using System.Text;

namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		Vector3[] verticesValue = new Vector3[0];

		public Vector3[] vertices
		{
			get { return (Vector3[])verticesValue.Clone(); }
			set { verticesValue = value ?? new Vector3[0]; }
		}

		/// <summary>
		/// Unlike vertices, these arrays are stored and returned as the same instance in this stub;
		/// Unity's getters return copies.
		/// </summary>
		public int[] triangles { get; set; } = new int[0];

		public Vector3[] normals { get; set; } = new Vector3[0];

		public Vector4[] tangents { get; set; } = new Vector4[0];

		public Vector2[] uv { get; set; } = new Vector2[0];

		public Vector2[] uv2 { get; set; } = new Vector2[0];

		public Color[] colors { get; set; } = new Color[0];

		public Bounds bounds { get; set; }

		public void Clear()
		{
			verticesValue = new Vector3[0];
			triangles = new int[0];
			normals = new Vector3[0];
			tangents = new Vector4[0];
			uv = new Vector2[0];
			uv2 = new Vector2[0];
			colors = new Color[0];
		}

		public void RecalculateBounds()
		{
			if (verticesValue.Length == 0)
			{
				bounds = new Bounds(Vector3.zero, Vector3.zero);
				return;
			}
			Bounds b = new Bounds(verticesValue[0], Vector3.zero);
			foreach (Vector3 v in verticesValue)
			{
				b.Encapsulate(v);
			}
			bounds = b;
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] data;

		internal TextAsset(byte[] bytes)
		{
			data = bytes;
		}

		public string text
		{
			get
			{
				int start = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(data, start, data.Length - start);
			}
		}
	}
}
