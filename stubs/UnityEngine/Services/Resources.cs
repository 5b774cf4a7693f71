// Stand-in for the engine's UnityEngine.Resources: assets loaded by path from a folder
// (EnginePlayer.ResourcesPath, by default Resources under Application.dataPath): a text or data
// file comes back as a TextAsset, null where nothing is there.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly string[] extensions = { ".txt", ".json", ".bytes", ".xml", ".csv" };

		public static Object Load(string path)
		{
			string root = EnginePlayer.ResourcesPath ?? Path.Combine(Application.dataPath, "Resources");
			string basePath = Path.Combine(root, path.Replace('\\', '/'));
			string file = extensions.Select(e => basePath + e).FirstOrDefault(File.Exists);
			return file == null ? null : new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
		}

		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			return Object.FindAll(type, true).ToArray();
		}
	}
}
