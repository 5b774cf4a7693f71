// Stand-in for the engine's Shader, Material and MaterialPropertyBlock: holders of the shader
// properties set on them; nothing is compiled or drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

		internal static readonly Dictionary<int, object> globals = new Dictionary<int, object>();

		public static Shader Find(string name)
		{
			return new Shader { name = name };
		}

		public static int PropertyToID(string name)
		{
			lock (ids)
			{
				if (!ids.TryGetValue(name, out int id))
				{
					id = ids.Count + 1;
					ids[name] = id;
				}
				return id;
			}
		}

		public static void SetGlobalFloat(string name, float value) { globals[PropertyToID(name)] = value; }

		public static void SetGlobalFloat(int nameID, float value) { globals[nameID] = value; }

		public static void SetGlobalInt(string name, int value) { globals[PropertyToID(name)] = value; }

		public static void SetGlobalInt(int nameID, int value) { globals[nameID] = value; }

		public static void SetGlobalColor(string name, Color value) { globals[PropertyToID(name)] = value; }

		public static void SetGlobalColor(int nameID, Color value) { globals[nameID] = value; }

		public static void SetGlobalVector(string name, Vector4 value) { globals[PropertyToID(name)] = value; }

		public static void SetGlobalVector(int nameID, Vector4 value) { globals[nameID] = value; }

		public static void SetGlobalTexture(string name, Texture value) { globals[PropertyToID(name)] = value; }

		public static void SetGlobalTexture(int nameID, Texture value) { globals[nameID] = value; }

		public static void SetGlobalMatrix(string name, Matrix4x4 value) { globals[PropertyToID(name)] = value; }

		public static void SetGlobalMatrix(int nameID, Matrix4x4 value) { globals[nameID] = value; }

		public static float GetGlobalFloat(string name)
		{
			return globals.TryGetValue(PropertyToID(name), out object v) && v is float f ? f : 0f;
		}

		public static void EnableKeyword(string keyword)
		{
		}

		public static void DisableKeyword(string keyword)
		{
		}
	}

	public class Material : Object
	{
		readonly Dictionary<int, object> properties = new Dictionary<int, object>();

		readonly HashSet<string> keywords = new HashSet<string>();

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			properties = new Dictionary<int, object>(source.properties);
			keywords = new HashSet<string>(source.keywords);
		}

		public Shader shader { get; set; }

		public int renderQueue { get; set; }

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public Vector2 mainTextureOffset { get; set; }

		public Vector2 mainTextureScale { get; set; } = Vector2.one;

		public string[] shaderKeywords
		{
			get { return new List<string>(keywords).ToArray(); }
			set { keywords.Clear(); keywords.UnionWith(value); }
		}

		T Get<T>(int id)
		{
			return properties.TryGetValue(id, out object v) && v is T t ? t : default(T);
		}

		public bool HasProperty(string name) { return properties.ContainsKey(Shader.PropertyToID(name)); }

		public bool HasProperty(int nameID) { return properties.ContainsKey(nameID); }

		public void SetFloat(string name, float value) { properties[Shader.PropertyToID(name)] = value; }

		public void SetFloat(int nameID, float value) { properties[nameID] = value; }

		public float GetFloat(string name) { return Get<float>(Shader.PropertyToID(name)); }

		public float GetFloat(int nameID) { return Get<float>(nameID); }

		public void SetInt(string name, int value) { properties[Shader.PropertyToID(name)] = value; }

		public void SetInt(int nameID, int value) { properties[nameID] = value; }

		public int GetInt(string name) { return Get<int>(Shader.PropertyToID(name)); }

		public void SetColor(string name, Color value) { properties[Shader.PropertyToID(name)] = value; }

		public void SetColor(int nameID, Color value) { properties[nameID] = value; }

		public Color GetColor(string name) { return Get<Color>(Shader.PropertyToID(name)); }

		public Color GetColor(int nameID) { return Get<Color>(nameID); }

		public void SetVector(string name, Vector4 value) { properties[Shader.PropertyToID(name)] = value; }

		public void SetVector(int nameID, Vector4 value) { properties[nameID] = value; }

		public Vector4 GetVector(string name) { return Get<Vector4>(Shader.PropertyToID(name)); }

		public Vector4 GetVector(int nameID) { return Get<Vector4>(nameID); }

		public void SetTexture(string name, Texture value) { properties[Shader.PropertyToID(name)] = value; }

		public void SetTexture(int nameID, Texture value) { properties[nameID] = value; }

		public Texture GetTexture(string name) { return Get<Texture>(Shader.PropertyToID(name)); }

		public Texture GetTexture(int nameID) { return Get<Texture>(nameID); }

		public void SetMatrix(string name, Matrix4x4 value) { properties[Shader.PropertyToID(name)] = value; }

		public void SetMatrix(int nameID, Matrix4x4 value) { properties[nameID] = value; }

		public Matrix4x4 GetMatrix(string name) { return Get<Matrix4x4>(Shader.PropertyToID(name)); }

		public void SetFloatArray(string name, float[] values) { properties[Shader.PropertyToID(name)] = values; }

		public void SetVectorArray(string name, Vector4[] values) { properties[Shader.PropertyToID(name)] = values; }

		public void EnableKeyword(string keyword) { keywords.Add(keyword); }

		public void DisableKeyword(string keyword) { keywords.Remove(keyword); }

		public bool IsKeywordEnabled(string keyword) { return keywords.Contains(keyword); }

		public void CopyPropertiesFromMaterial(Material mat)
		{
			foreach (KeyValuePair<int, object> pair in mat.properties)
			{
				properties[pair.Key] = pair.Value;
			}
		}
	}

	public sealed class MaterialPropertyBlock
	{
		readonly Dictionary<int, object> properties = new Dictionary<int, object>();

		public bool isEmpty
		{
			get { return properties.Count == 0; }
		}

		public void Clear() { properties.Clear(); }

		public void SetFloat(string name, float value) { properties[Shader.PropertyToID(name)] = value; }

		public void SetFloat(int nameID, float value) { properties[nameID] = value; }

		public void SetColor(string name, Color value) { properties[Shader.PropertyToID(name)] = value; }

		public void SetColor(int nameID, Color value) { properties[nameID] = value; }

		public void SetVector(string name, Vector4 value) { properties[Shader.PropertyToID(name)] = value; }

		public void SetVector(int nameID, Vector4 value) { properties[nameID] = value; }

		public void SetTexture(string name, Texture value) { properties[Shader.PropertyToID(name)] = value; }

		public void SetTexture(int nameID, Texture value) { properties[nameID] = value; }
	}
}
