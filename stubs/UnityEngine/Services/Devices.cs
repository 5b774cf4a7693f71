// Stand-in for the engine's device access (Input, Screen, Cursor, Display, SystemInfo,
// QualitySettings, DynamicGI): input reads no device: keys, mouse buttons, axes and the pointer
// are as a caller (the start program, a test) sets them; the screen is a window of the size set on it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();

		static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();

		static readonly HashSet<KeyCode> released = new HashSet<KeyCode>();

		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static Vector3 mousePosition { get; set; }

		/// <summary>
		/// Presses or releases a key (a mouse button is KeyCode.Mouse0 and on): GetKey holds it
		/// until it is released, GetKeyDown and GetKeyUp report the change during the next frame.
		/// </summary>
		public static void SetKey(KeyCode key, bool down)
		{
			if (down == held.Contains(key))
			{
				return;
			}
			if (down)
			{
				held.Add(key);
				pressed.Add(key);
			}
			else
			{
				held.Remove(key);
				released.Add(key);
			}
		}

		/// <summary>Sets an axis (e.g. "Mouse ScrollWheel"), which keeps its value until set again.</summary>
		public static void SetAxis(string axisName, float value)
		{
			axes[axisName] = value;
		}

		/// <summary>The end of a frame: a key's going down or up has been seen.</summary>
		internal static void EndFrame()
		{
			pressed.Clear();
			released.Clear();
		}

		public static bool GetKey(KeyCode key)
		{
			return held.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return pressed.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return released.Contains(key);
		}

		public static bool GetMouseButton(int button)
		{
			return GetKey(KeyCode.Mouse0 + button);
		}

		public static float GetAxis(string axisName)
		{
			float value;
			return axes.TryGetValue(axisName, out value) ? value : 0f;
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

	public static class Screen
	{
		public static int width { get; private set; } = 1920;

		public static int height { get; private set; } = 1080;

		public static bool fullScreen { get; set; }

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
	}

	public enum CursorMode
	{
		Auto,
		ForceSoftware
	}

	public static class Cursor
	{
		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
		{
		}
	}

	public class Display
	{
		public static Display[] displays { get; } = { new Display() };
	}

	public static class SystemInfo
	{
		public static string deviceModel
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
	}

	public sealed class QualitySettings : Object
	{
	}

	public static class DynamicGI
	{
		public static void UpdateEnvironment()
		{
		}
	}
}
