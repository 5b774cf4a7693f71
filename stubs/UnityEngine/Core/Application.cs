// Stand-in for the engine's UnityEngine.Application: the program's folders on this machine, its
// platform and flags, opening a URL and quitting.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		static string dataPathValue;

		static string persistentDataPathValue;

		internal static string DataPathSetting
		{
			get { return dataPathValue ??= FindDataPath(); }
			set { dataPathValue = value; }
		}

		internal static string PersistentDataPathSetting
		{
			get
			{
				if (persistentDataPathValue == null)
				{
					string root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
					persistentDataPathValue = Path.Combine(string.IsNullOrEmpty(root) ? Path.GetTempPath() : root, "Starborne");
				}
				Directory.CreateDirectory(persistentDataPathValue);
				return persistentDataPathValue;
			}
			set { persistentDataPathValue = value; }
		}

		static string FindDataPath()
		{
			foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
			{
				for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
				{
					string candidate = Path.Combine(dir.FullName, "001_Assets");
					if (Directory.Exists(candidate))
					{
						return candidate;
					}
				}
			}
			return AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
		}

		public static string dataPath
		{
			get { return DataPathSetting; }
		}

		public static string streamingAssetsPath
		{
			get { return Path.Combine(DataPathSetting, "StreamingAssets"); }
		}

		public static string persistentDataPath
		{
			get { return PersistentDataPathSetting; }
		}

		public static RuntimePlatform platform
		{
			get
			{
				if (OperatingSystem.IsWindows())
				{
					return RuntimePlatform.WindowsPlayer;
				}
				return OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
			}
		}

		public static bool isEditor
		{
			get { return false; }
		}

		public static bool isPlaying
		{
			get { return true; }
		}

		public static bool runInBackground { get; set; }

		/// <summary>
		/// Only logs the address, unlike Unity, which opens it in the system's browser.
		/// </summary>
		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL: " + url);
		}

		/// <summary>
		/// Writes no file, unlike Unity, which saves a screenshot under the given name.
		/// </summary>
		public static void CaptureScreenshot(string filename)
		{
		}

		public static void Quit()
		{
			EnginePlayer.QuitRequested = true;
		}
	}

	public enum RuntimePlatform
	{
		OSXPlayer = 1,
		WindowsPlayer = 2,
		LinuxPlayer = 13
	}
}
