// Stand-in for smaller engine types: LayerMask (layers by name), Gizmos (draws nothing), GUIContent,
// RectOffset, TextAnchor, TextEditor (the clipboard, kept in memory), AudioClip, AudioSource
// (plays nothing), Animator (holds its triggers and states), Collider and Rigidbody (no physics).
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

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;

		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

		public static void DrawLine(Vector3 from, Vector3 to) { }

		public static void DrawRay(Vector3 from, Vector3 direction) { }

		public static void DrawSphere(Vector3 center, float radius) { }

		public static void DrawWireSphere(Vector3 center, float radius) { }

		public static void DrawCube(Vector3 center, Vector3 size) { }

		public static void DrawWireCube(Vector3 center, Vector3 size) { }

		public static void DrawIcon(Vector3 center, string name) { }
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
		UpperLeft,
		UpperCenter,
		UpperRight,
		MiddleLeft,
		MiddleCenter,
		MiddleRight,
		LowerLeft,
		LowerCenter,
		LowerRight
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

		public void SelectAll()
		{
		}

		public void Copy()
		{
			clipboard = text;
			GUIUtility.systemCopyBuffer = clipboard;
		}

		public bool Paste()
		{
			text = GUIUtility.systemCopyBuffer;
			return true;
		}
	}

	public static class GUIUtility
	{
		public static string systemCopyBuffer { get; set; } = string.Empty;
	}

	public sealed class AudioClip : Object
	{
		public float length { get; set; }

		public int samples { get; set; }

		public int channels { get; set; } = 1;

		public int frequency { get; set; } = 44100;
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }

		public float volume { get; set; } = 1f;

		public float pitch { get; set; } = 1f;

		public bool loop { get; set; }

		public bool mute { get; set; }

		public bool playOnAwake { get; set; } = true;

		public float time { get; set; }

		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = clip != null;
		}

		public void Stop()
		{
			isPlaying = false;
		}

		public void Pause()
		{
			isPlaying = false;
		}

		public void PlayOneShot(AudioClip clip)
		{
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
		}
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;

		public static bool pause { get; set; }
	}

	public struct AnimatorStateInfo
	{
		public int fullPathHash { get; internal set; }

		public int shortNameHash { get; internal set; }

		public float normalizedTime { get; internal set; }

		public float length { get; internal set; }

		public bool loop { get; internal set; }

		public bool IsName(string name)
		{
			return Animator.StringToHash(name) == fullPathHash || Animator.StringToHash(name) == shortNameHash;
		}
	}

	public class RuntimeAnimatorController : Object
	{
	}

	public class Animator : Behaviour
	{
		readonly HashSet<int> triggers = new HashSet<int>();

		readonly Dictionary<int, object> parameters = new Dictionary<int, object>();

		readonly Dictionary<int, int> states = new Dictionary<int, int>();

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		public float speed { get; set; } = 1f;

		public bool applyRootMotion { get; set; }

		public AnimatorUpdateMode updateMode { get; set; }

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

		public void SetTrigger(string name) { triggers.Add(StringToHash(name)); }

		public void SetTrigger(int id) { triggers.Add(id); }

		public void ResetTrigger(string name) { triggers.Remove(StringToHash(name)); }

		public void ResetTrigger(int id) { triggers.Remove(id); }

		public void SetBool(string name, bool value) { parameters[StringToHash(name)] = value; }

		public void SetBool(int id, bool value) { parameters[id] = value; }

		public bool GetBool(string name) { return parameters.TryGetValue(StringToHash(name), out object v) && v is bool b && b; }

		public void SetFloat(string name, float value) { parameters[StringToHash(name)] = value; }

		public void SetFloat(int id, float value) { parameters[id] = value; }

		public float GetFloat(string name) { return parameters.TryGetValue(StringToHash(name), out object v) && v is float f ? f : 0f; }

		public void SetInteger(string name, int value) { parameters[StringToHash(name)] = value; }

		public void SetInteger(int id, int value) { parameters[id] = value; }

		public int GetInteger(string name) { return parameters.TryGetValue(StringToHash(name), out object v) && v is int i ? i : 0; }

		public void Play(string stateName) { Play(StringToHash(stateName), 0, 0f); }

		public void Play(string stateName, int layer) { Play(StringToHash(stateName), layer, 0f); }

		public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(stateName), layer, normalizedTime); }

		public void Play(int stateNameHash) { Play(stateNameHash, 0, 0f); }

		public void Play(int stateNameHash, int layer) { Play(stateNameHash, layer, 0f); }

		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			states[layer] = stateNameHash;
			normalizedTimes[layer] = normalizedTime;
		}

		readonly Dictionary<int, float> normalizedTimes = new Dictionary<int, float>();

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			states.TryGetValue(layerIndex, out int hash);
			normalizedTimes.TryGetValue(layerIndex, out float time);
			return new AnimatorStateInfo { fullPathHash = hash, shortNameHash = hash, normalizedTime = time };
		}

		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo();
		}

		public bool IsInTransition(int layerIndex)
		{
			return false;
		}

		public void Update(float deltaTime)
		{
		}

		public void Rebind()
		{
		}
	}

	public enum AnimatorUpdateMode
	{
		Normal,
		AnimatePhysics,
		UnscaledTime
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;

		public bool isTrigger { get; set; }

		public Rigidbody attachedRigidbody
		{
			get { return GetComponentInParent<Rigidbody>(); }
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }

		public Vector3 size { get; set; } = Vector3.one;
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }

		public float radius { get; set; } = 0.5f;
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }
	}

	public class Rigidbody : Component
	{
		public bool freezeRotation { get; set; }

		public bool isKinematic { get; set; }

		public bool useGravity { get; set; } = true;

		public Vector3 velocity { get; set; }

		public float mass { get; set; } = 1f;
	}
}
