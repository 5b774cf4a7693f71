// Stand-in for TeamUtility's input manager (TeamUtility.IO InputManager), which no registry serves.
// It passes the key, axis and pointer questions to the engine stand-in's Input (which reads no device: a caller sets them).
using UnityEngine;

namespace TeamUtility.IO
{
	/// <summary>
	/// Keys, axes and the pointer position, as the engine's Input reports them.
	/// </summary>
	public static class InputManager
	{
		public static Vector3 mousePosition
		{
			get { return Input.mousePosition; }
		}

		public static bool GetKey(KeyCode key)
		{
			return Input.GetKey(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return Input.GetKeyDown(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return Input.GetKeyUp(key);
		}

		public static float GetAxis(string name)
		{
			return Input.GetAxis(name);
		}
	}
}
