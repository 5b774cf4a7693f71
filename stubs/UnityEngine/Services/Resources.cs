// Stand-in for the engine's UnityEngine.Resources: assets loaded by path from a folder
// (EnginePlayer.ResourcesPath, by default Resources under Application.dataPath): text and data files
// come back as TextAsset, images as Texture2D or Sprite; null where nothing is there.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly string[] textExtensions = { ".txt", ".json", ".bytes", ".xml", ".csv", ".html", ".htm", ".yaml", ".yml", ".fnt" };

		static readonly string[] imageExtensions = { ".png", ".jpg", ".jpeg", ".tga", ".psd" };

		static string Root
		{
			get { return EnginePlayer.ResourcesPath ?? Path.Combine(Application.dataPath, "Resources"); }
		}

		static string FindFile(string path, string[] extensions)
		{
			string basePath = Path.Combine(Root, path.Replace('\\', '/'));
			string directory = Path.GetDirectoryName(basePath);
			if (!Directory.Exists(directory))
			{
				return null;
			}
			string fileName = Path.GetFileName(basePath);
			return extensions.Select(e => Path.Combine(directory, fileName + e)).FirstOrDefault(File.Exists);
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			string name = Path.GetFileName(path);
			if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
			{
				string file = FindFile(path, textExtensions);
				if (file != null)
				{
					return new TextAsset(File.ReadAllBytes(file)) { name = name };
				}
			}
			if (systemTypeInstance.IsAssignableFrom(typeof(Texture2D)) || systemTypeInstance == typeof(Sprite))
			{
				string file = FindFile(path, imageExtensions);
				if (file != null)
				{
					Texture2D texture = new Texture2D(2, 2) { name = name };
					texture.LoadImage(File.ReadAllBytes(file));
					if (systemTypeInstance == typeof(Sprite))
					{
						return Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
					}
					return texture;
				}
			}
			return null;
		}

		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			return Object.FindAll(type, true).ToArray();
		}
	}
}
