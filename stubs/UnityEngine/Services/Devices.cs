// Stand-in for the engine's device access (Input, Screen, Cursor, Display, SystemInfo,
// QualitySettings): input reads nothing (no key is down, the pointer rests where it was set),
// the screen is a fixed-size window described by what is set on it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; set; }

		public static Vector2 mouseScrollDelta { get; set; }

		public static bool anyKey
		{
			get { return held.Count > 0; }
		}

		public static bool anyKeyDown
		{
			get { return false; }
		}

		public static string inputString
		{
			get { return string.Empty; }
		}

		public static int touchCount
		{
			get { return 0; }
		}

		public static bool touchSupported
		{
			get { return false; }
		}

		public static bool mousePresent
		{
			get { return true; }
		}

		public static bool GetKey(KeyCode key)
		{
			return held.Contains(key);
		}

		public static bool GetKey(string name)
		{
			return false;
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return false;
		}

		public static bool GetKeyDown(string name)
		{
			return false;
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return false;
		}

		public static bool GetKeyUp(string name)
		{
			return false;
		}

		public static bool GetMouseButton(int button)
		{
			return held.Contains(KeyCode.Mouse0 + button);
		}

		public static bool GetMouseButtonDown(int button)
		{
			return false;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return false;
		}

		public static float GetAxis(string axisName)
		{
			return 0f;
		}

		public static float GetAxisRaw(string axisName)
		{
			return 0f;
		}

		public static bool GetButton(string buttonName)
		{
			return false;
		}

		public static bool GetButtonDown(string buttonName)
		{
			return false;
		}

		public static bool GetButtonUp(string buttonName)
		{
			return false;
		}
	}

	public struct Resolution
	{
		public int width { get; set; }

		public int height { get; set; }

		public int refreshRate { get; set; }

		public override string ToString()
		{
			return width + " x " + height + " @ " + refreshRate + "Hz";
		}
	}

	public enum FullScreenMode
	{
		ExclusiveFullScreen,
		FullScreenWindow,
		MaximizedWindow,
		Windowed
	}

	public enum ScreenOrientation
	{
		Unknown,
		Portrait,
		PortraitUpsideDown,
		LandscapeLeft,
		LandscapeRight,
		AutoRotation
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1920;

		public static int height { get; private set; } = 1080;

		public static float dpi
		{
			get { return 96f; }
		}

		public static bool fullScreen { get; set; }

		public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.Windowed;

		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;

		public static int sleepTimeout { get; set; }

		public static Resolution currentResolution
		{
			get { return new Resolution { width = width, height = height, refreshRate = 60 }; }
		}

		public static Resolution[] resolutions
		{
			get
			{
				return new[]
				{
					new Resolution { width = 1280, height = 720, refreshRate = 60 },
					new Resolution { width = 1600, height = 900, refreshRate = 60 },
					new Resolution { width = 1920, height = 1080, refreshRate = 60 }
				};
			}
		}

		public static Rect safeArea
		{
			get { return new Rect(0f, 0f, width, height); }
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}

		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
		{
			SetResolution(width, height, fullscreen);
		}

		public static void SetResolution(int width, int height, FullScreenMode mode)
		{
			SetResolution(width, height, mode != FullScreenMode.Windowed);
			fullScreenMode = mode;
		}
	}

	public enum CursorMode
	{
		Auto,
		ForceSoftware
	}

	public enum CursorLockMode
	{
		None,
		Locked,
		Confined
	}

	public static class Cursor
	{
		public static bool visible { get; set; } = true;

		public static CursorLockMode lockState { get; set; }

		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
		{
		}
	}

	public class Display
	{
		public static Display[] displays { get; } = { new Display() };

		public static Display main
		{
			get { return displays[0]; }
		}

		public int systemWidth
		{
			get { return Screen.width; }
		}

		public int systemHeight
		{
			get { return Screen.height; }
		}

		public int renderingWidth
		{
			get { return Screen.width; }
		}

		public int renderingHeight
		{
			get { return Screen.height; }
		}

		public bool active
		{
			get { return true; }
		}

		public void Activate()
		{
		}

		public void SetRenderingResolution(int w, int h)
		{
		}
	}

	public static class SystemInfo
	{
		public static string deviceModel
		{
			get { return Environment.MachineName; }
		}

		public static string deviceName
		{
			get { return Environment.MachineName; }
		}

		public static string deviceUniqueIdentifier
		{
			get { return Environment.MachineName; }
		}

		public static string operatingSystem
		{
			get { return Environment.OSVersion.ToString(); }
		}

		public static int processorCount
		{
			get { return Environment.ProcessorCount; }
		}

		public static int processorFrequency
		{
			get { return 0; }
		}

		public static string processorType
		{
			get { return System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture.ToString(); }
		}

		public static int systemMemorySize
		{
			get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); }
		}

		public static int graphicsMemorySize
		{
			get { return 0; }
		}

		public static int graphicsDeviceID
		{
			get { return 0; }
		}

		public static int graphicsDeviceVendorID
		{
			get { return 0; }
		}

		public static string graphicsDeviceName
		{
			get { return "None"; }
		}

		public static bool supportsComputeShaders
		{
			get { return false; }
		}
	}

	public sealed class QualitySettings : Object
	{
		public static string[] names { get; } = { "Low", "Medium", "High" };

		public static int vSyncCount { get; set; }

		public static int antiAliasing { get; set; }

		public static int GetQualityLevel()
		{
			return level;
		}

		static int level = 2;

		public static void SetQualityLevel(int index)
		{
			level = index;
		}

		public static void SetQualityLevel(int index, bool applyExpensiveChanges)
		{
			level = index;
		}
	}

	public static class DynamicGI
	{
		public static void UpdateEnvironment()
		{
		}
	}
}
