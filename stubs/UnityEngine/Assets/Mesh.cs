// Stand-in for the engine's Mesh and TextAsset: a mesh holds the vertex data set on it and computes
// its bounds; a text asset holds a file's text and bytes.
using System.Collections.Generic;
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

		public int vertexCount
		{
			get { return verticesValue.Length; }
		}

		public int[] triangles { get; set; } = new int[0];

		public Vector3[] normals { get; set; } = new Vector3[0];

		public Vector4[] tangents { get; set; } = new Vector4[0];

		public Vector2[] uv { get; set; } = new Vector2[0];

		public Vector2[] uv2 { get; set; } = new Vector2[0];

		public Vector2[] uv3 { get; set; } = new Vector2[0];

		public Vector2[] uv4 { get; set; } = new Vector2[0];

		public Color[] colors { get; set; } = new Color[0];

		public Color32[] colors32 { get; set; } = new Color32[0];

		public Bounds bounds { get; set; }

		public int subMeshCount { get; set; } = 1;

		public Rendering.IndexFormat indexFormat { get; set; }

		public void Clear()
		{
			Clear(true);
		}

		public void Clear(bool keepVertexLayout)
		{
			verticesValue = new Vector3[0];
			triangles = new int[0];
			normals = new Vector3[0];
			tangents = new Vector4[0];
			uv = new Vector2[0];
			uv2 = new Vector2[0];
			colors = new Color[0];
			colors32 = new Color32[0];
		}

		public void SetVertices(List<Vector3> inVertices)
		{
			vertices = inVertices.ToArray();
		}

		public void SetTriangles(int[] triangles, int submesh)
		{
			this.triangles = triangles;
		}

		public void SetTriangles(List<int> triangles, int submesh)
		{
			this.triangles = triangles.ToArray();
		}

		public void SetUVs(int channel, List<Vector2> uvs)
		{
			if (channel == 0)
			{
				uv = uvs.ToArray();
			}
			else if (channel == 1)
			{
				uv2 = uvs.ToArray();
			}
		}

		public void SetColors(List<Color> inColors)
		{
			colors = inColors.ToArray();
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

		public void RecalculateNormals()
		{
			Vector3[] result = new Vector3[verticesValue.Length];
			for (int i = 0; i + 2 < triangles.Length; i += 3)
			{
				int a = triangles[i];
				int b = triangles[i + 1];
				int c = triangles[i + 2];
				Vector3 n = Vector3.Cross(verticesValue[b] - verticesValue[a], verticesValue[c] - verticesValue[a]);
				result[a] += n;
				result[b] += n;
				result[c] += n;
			}
			for (int i = 0; i < result.Length; i++)
			{
				result[i] = result[i].normalized;
			}
			normals = result;
		}

		public void RecalculateTangents()
		{
		}

		public void UploadMeshData(bool markNoLongerReadable)
		{
		}

		public void MarkDynamic()
		{
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] data;

		public TextAsset() : this(string.Empty)
		{
		}

		public TextAsset(string text)
		{
			data = Encoding.UTF8.GetBytes(text ?? string.Empty);
		}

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

		public byte[] bytes
		{
			get { return data; }
		}

		public override string ToString()
		{
			return text;
		}
	}
}

namespace UnityEngine.Rendering
{
	public enum IndexFormat
	{
		UInt16,
		UInt32
	}
}
