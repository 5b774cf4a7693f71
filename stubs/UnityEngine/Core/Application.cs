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
					persistentDataPathValue = Path.Combine(string.IsNullOrEmpty(root) ? Path.GetTempPath() : root, companyName, productName);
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

		public static string temporaryCachePath
		{
			get { return Path.Combine(Path.GetTempPath(), companyName, productName); }
		}

		public static string companyName { get; set; } = "DefaultCompany";

		public static string productName { get; set; } = "Starborne";

		public static string version { get; set; } = "1.0";

		public static string unityVersion
		{
			get { return "2018.4.0f1"; }
		}

		public static string identifier { get; set; } = "com.DefaultCompany.Starborne";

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

		public static bool isMobilePlatform
		{
			get { return false; }
		}

		public static bool isFocused
		{
			get { return true; }
		}

		public static bool runInBackground { get; set; }

		public static int targetFrameRate { get; set; } = -1;

		public static SystemLanguage systemLanguage
		{
			get { return SystemLanguage.English; }
		}

		public static NetworkReachability internetReachability
		{
			get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
		}

		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;

		internal static void RaiseLog(string condition, string stackTrace, LogType type)
		{
			logMessageReceived?.Invoke(condition, stackTrace, type);
		}

		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL: " + url);
		}

		public static void CaptureScreenshot(string filename)
		{
		}

		public static void CaptureScreenshot(string filename, int superSize)
		{
		}

		public static void Quit()
		{
			EnginePlayer.QuitRequested = true;
		}

		public static void Quit(int exitCode)
		{
			EnginePlayer.QuitRequested = true;
		}
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		LinuxEditor = 16,
		WebGLPlayer = 17
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}

	public enum SystemLanguage
	{
		English = 10,
		French = 14,
		German = 15,
		Spanish = 34,
		Unknown = 42
	}
}
