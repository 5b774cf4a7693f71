// Stand-in for the engine's UnityEngine.Object: the base of every engine object, with its name,
// destruction (a destroyed object compares equal to null), copying and look-up.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;

		int instanceId = ++nextId;

		internal bool destroyed;

		internal bool destroyPending;

		internal bool persistent;

		string nameValue;

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName()
		{
			return nameValue;
		}

		internal virtual void SetName(string value)
		{
			nameValue = value;
		}

		internal static readonly List<ScriptableObject> scriptableObjects = new List<ScriptableObject>();

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object other)
		{
			if (other is Object o)
			{
				return this == o;
			}
			return other == null && destroyed;
		}

		public override int GetHashCode()
		{
			return instanceId;
		}

		static bool IsAlive(Object o)
		{
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		public static implicit operator bool(Object o)
		{
			return IsAlive(o);
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aAlive = IsAlive(a);
			bool bAlive = IsAlive(b);
			if (!aAlive || !bAlive)
			{
				return !aAlive && !bAlive;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (!IsAlive(obj) || obj.destroyPending)
			{
				return;
			}
			EnginePlayer.QueueDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (IsAlive(obj))
			{
				obj.DestroyNow();
			}
		}

		internal virtual void DestroyNow()
		{
			destroyed = true;
			if (this is ScriptableObject so)
			{
				EnginePlayer.SendMessage(so, "OnDisable");
				EnginePlayer.SendMessage(so, "OnDestroy");
				scriptableObjects.Remove(so);
			}
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null && go.transform.parent != null)
			{
				// Only a root object and what it holds survive a scene load.
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
			}
			else if (go != null)
			{
				go.persistent = true;
			}
			else if (target != null)
			{
				target.persistent = true;
			}
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Copy(original, null, false, null, null);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Copy(original, parent, false, null, null);
		}

		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
		{
			return (T)Copy(original, parent, worldPositionStays, null, null);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Copy(original, null, true, position, rotation);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			return (T)Copy(original, parent, true, position, rotation);
		}

		public static Object Instantiate(Object original)
		{
			return Copy(original, null, false, null, null);
		}

		public static Object Instantiate(Object original, Transform parent)
		{
			return Copy(original, parent, false, null, null);
		}

		public static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
		{
			return Copy(original, parent, worldPositionStays, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Copy(original, null, true, position, rotation);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
		{
			return Copy(original, parent, true, position, rotation);
		}

		static Object Copy(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
		{
			if (!IsAlive(original))
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			if (original is GameObject go)
			{
				return ObjectCopier.CopyGameObject(go, parent, worldPositionStays, position, rotation);
			}
			if (original is Component c)
			{
				GameObject copy = ObjectCopier.CopyGameObject(c.gameObject, parent, worldPositionStays, position, rotation);
				int index = c.gameObject.components.IndexOf(c);
				return copy.components[index];
			}
			// A copy of anything other than a game object or component is shallow here, so fields
			// holding arrays, lists or other reference objects share the same instances with the
			// original, whereas Unity copies serialized data into the clone.
			Object clone = (Object)original.MemberwiseClone();
			clone.ResetIdentity();
			clone.name = original.name + "(Clone)";
			if (clone is ScriptableObject so)
			{
				scriptableObjects.Add(so);
			}
			return clone;
		}

		internal void ResetIdentity()
		{
			instanceId = ++nextId;
			destroyed = false;
			destroyPending = false;
			persistent = false;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
		}

		public static Object FindObjectOfType(Type type)
		{
			return FindAll(type, false).FirstOrDefault();
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			return FindAll(type, false).ToArray();
		}

		internal static IEnumerable<Object> FindAll(Type type, bool includeInactive)
		{
			if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				foreach (ScriptableObject so in scriptableObjects.ToList())
				{
					if (type.IsInstanceOfType(so) && !so.destroyed)
					{
						yield return so;
					}
				}
				yield break;
			}
			foreach (GameObject go in GameObject.all.ToList())
			{
				if (go.destroyed || (!includeInactive && !go.activeInHierarchy))
				{
					continue;
				}
				if (type.IsInstanceOfType(go))
				{
					yield return go;
					continue;
				}
				foreach (Component c in go.components.ToList())
				{
					if (type.IsInstanceOfType(c))
					{
						yield return c;
					}
				}
			}
		}
	}
}
