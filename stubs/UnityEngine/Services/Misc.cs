// Stand-in for smaller engine types: LayerMask (layers by name), Gizmos (draws nothing), GUIContent,
// RectOffset, TextAnchor, TextEditor (the clipboard, kept in memory), Animator (holds its triggers
// and states), Collider and Rigidbody (no physics).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly string[] layerNames = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };

		int maskValue;

		public int value
		{
			get { return maskValue; }
			set { maskValue = value; }
		}

		public static implicit operator int(LayerMask mask)
		{
			return mask.maskValue;
		}

		public static implicit operator LayerMask(int intVal)
		{
			return new LayerMask { maskValue = intVal };
		}

		public static string LayerToName(int layer)
		{
			return layer >= 0 && layer < layerNames.Length ? layerNames[layer] ?? string.Empty : string.Empty;
		}

		public static int NameToLayer(string layerName)
		{
			return Array.IndexOf(layerNames, layerName);
		}

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string name in layerNames)
			{
				int layer = NameToLayer(name);
				if (layer >= 0)
				{
					mask |= 1 << layer;
				}
			}
			return mask;
		}
	}

	/// <summary>
	/// The draw methods have empty bodies and color is only stored; Unity's Gizmos draw in the
	/// Scene view when called from gizmo callbacks.
	/// </summary>
	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;

		public static void DrawLine(Vector3 from, Vector3 to) { }

		public static void DrawSphere(Vector3 center, float radius) { }

		public static void DrawCube(Vector3 center, Vector3 size) { }

		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}

	public class GUIContent
	{
		public GUIContent()
		{
		}

		public GUIContent(string text)
		{
			this.text = text;
		}

		public string text { get; set; }

		public string tooltip { get; set; }

		public Texture image { get; set; }

		public static GUIContent none
		{
			get { return new GUIContent(string.Empty); }
		}
	}

	[Serializable]
	public class RectOffset
	{
		public RectOffset()
		{
		}

		public RectOffset(int left, int right, int top, int bottom)
		{
			this.left = left;
			this.right = right;
			this.top = top;
			this.bottom = bottom;
		}

		public int left { get; set; }

		public int right { get; set; }

		public int top { get; set; }

		public int bottom { get; set; }

		public int horizontal
		{
			get { return left + right; }
		}

		public int vertical
		{
			get { return top + bottom; }
		}
	}

	public enum TextAnchor
	{
		UpperLeft = 0,
		UpperRight = 2,
		LowerLeft = 6,
		LowerRight = 8
	}

	public class TextEditor
	{
		static string clipboard = string.Empty;

		public GUIContent content { get; set; } = new GUIContent(string.Empty);

		public string text
		{
			get { return content?.text ?? string.Empty; }
			set { content = new GUIContent(value); }
		}

		public void OnFocus()
		{
		}

		/// <summary>
		/// Copies the whole text into a static string, not the system clipboard; Unity's TextEditor
		/// copies only the selection to the system clipboard.
		/// </summary>
		public void Copy()
		{
			clipboard = text;
		}

		public bool Paste()
		{
			text = clipboard;
			return true;
		}
	}

	public struct AnimatorStateInfo
	{
		public int fullPathHash { get; internal set; }

		public float normalizedTime { get; internal set; }
	}

	public class Animator : Behaviour
	{
		readonly HashSet<int> triggers = new HashSet<int>();

		readonly Dictionary<int, (int hash, float time)> states = new Dictionary<int, (int, float)>();

		public static int StringToHash(string name)
		{
			unchecked
			{
				int hash = (int)2166136261;
				foreach (char c in name ?? string.Empty)
				{
					hash = (hash ^ c) * 16777619;
				}
				return hash;
			}
		}

		public void SetTrigger(string name)
		{
			triggers.Add(StringToHash(name));
		}

		public void ResetTrigger(string name)
		{
			triggers.Remove(StringToHash(name));
		}

		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			states[layer] = (stateNameHash, normalizedTime);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			states.TryGetValue(layerIndex, out (int hash, float time) state);
			return new AnimatorStateInfo { fullPathHash = state.hash, normalizedTime = state.time };
		}

		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo();
		}

		/// <summary>
		/// Always false here, and Update does nothing; Unity's Animator reports true during a
		/// transition, and its Update advances the animator.
		/// </summary>
		public bool IsInTransition(int layerIndex)
		{
			return false;
		}

		public void Update(float deltaTime)
		{
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;

		public Rigidbody attachedRigidbody
		{
			get { return GetComponentInParent<Rigidbody>(); }
		}
	}

	public class Rigidbody : Component
	{
		public bool freezeRotation { get; set; }
	}
}
