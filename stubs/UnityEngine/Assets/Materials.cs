// Stand-in for the engine's Shader, Material and MaterialPropertyBlock: holders of the shader
// properties set on them; nothing is compiled or drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

		/// <summary>
		/// Global values are only stored in this stub and nothing reads them back, while Unity
		/// applies them to every shader that uses the property.
		/// </summary>
		static readonly Dictionary<int, object> globals = new Dictionary<int, object>();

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

		public static void SetGlobalColor(string name, Color value) { globals[PropertyToID(name)] = value; }

		public static void SetGlobalColor(int nameID, Color value) { globals[nameID] = value; }

		public static void SetGlobalVector(string name, Vector4 value) { globals[PropertyToID(name)] = value; }

		public static void SetGlobalVector(int nameID, Vector4 value) { globals[nameID] = value; }

		public static void SetGlobalTexture(string name, Texture value) { globals[PropertyToID(name)] = value; }

		public static void SetGlobalTexture(int nameID, Texture value) { globals[nameID] = value; }

		public static void SetGlobalMatrix(string name, Matrix4x4 value) { globals[PropertyToID(name)] = value; }
	}

	public class Material : Object
	{
		readonly Dictionary<int, object> properties = new Dictionary<int, object>();

		readonly HashSet<string> keywords = new HashSet<string>();

		/// <summary>
		/// Only the shader's name is kept here, unlike Unity, where the material holds the shader
		/// itself and returns it from Material.shader.
		/// </summary>
		public Material(Shader shader)
		{
			name = shader.name;
		}

		public Material(Material source)
		{
			name = source.name;
			properties = new Dictionary<int, object>(source.properties);
			keywords = new HashSet<string>(source.keywords);
		}

		public void SetFloat(string name, float value) { properties[Shader.PropertyToID(name)] = value; }

		public void SetFloat(int nameID, float value) { properties[nameID] = value; }

		public float GetFloat(string name)
		{
			return properties.TryGetValue(Shader.PropertyToID(name), out object v) && v is float f ? f : 0f;
		}

		public void SetInt(string name, int value) { properties[Shader.PropertyToID(name)] = value; }

		public void SetInt(int nameID, int value) { properties[nameID] = value; }

		public void SetColor(string name, Color value) { properties[Shader.PropertyToID(name)] = value; }

		public void SetColor(int nameID, Color value) { properties[nameID] = value; }

		public void SetVector(string name, Vector4 value) { properties[Shader.PropertyToID(name)] = value; }

		public void SetVector(int nameID, Vector4 value) { properties[nameID] = value; }

		public void SetTexture(string name, Texture value) { properties[Shader.PropertyToID(name)] = value; }

		public void SetTexture(int nameID, Texture value) { properties[nameID] = value; }

		public void SetMatrix(string name, Matrix4x4 value) { properties[Shader.PropertyToID(name)] = value; }

		public void EnableKeyword(string keyword) { keywords.Add(keyword); }

		public void DisableKeyword(string keyword) { keywords.Remove(keyword); }
	}

	public sealed class MaterialPropertyBlock
	{
		readonly Dictionary<int, object> properties = new Dictionary<int, object>();

		public void SetFloat(string name, float value) { properties[Shader.PropertyToID(name)] = value; }

		public void SetColor(string name, Color value) { properties[Shader.PropertyToID(name)] = value; }
	}
}
