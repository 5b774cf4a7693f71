// Part of the engine stand-in: sends the engine's life-cycle messages (Awake, OnEnable, OnDisable,
// OnDestroy) to components as game objects are activated, deactivated and destroyed.
using System.Linq;

namespace UnityEngine
{
	internal static class Lifecycle
	{
		/// <summary>
		/// As the engine's serializer does for a new component or asset: a serialized list, array or
		/// string field left null starts empty, and a field of a [Serializable] class of the project's
		/// (not generic, not abstract) starts as a new one, its own fields filled the same way, down
		/// to the serializer's depth.
		/// </summary>
		internal static void FillSerializedFields(object o, int depth = 7)
		{
			for (System.Type t = o.GetType(); t != null && t != typeof(Object); t = t.BaseType)
			{
				foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
				{
					if ((!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) || f.IsNotSerialized || f.IsInitOnly || f.GetValue(o) != null)
					{
						continue;
					}
					if (f.FieldType == typeof(string))
					{
						f.SetValue(o, "");
					}
					else if (f.FieldType.IsArray)
					{
						f.SetValue(o, System.Array.CreateInstance(f.FieldType.GetElementType(), 0));
					}
					else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>))
					{
						f.SetValue(o, System.Activator.CreateInstance(f.FieldType));
					}
					else if (depth > 0 && IsSerializableClass(f.FieldType))
					{
						object value = System.Activator.CreateInstance(f.FieldType, true);
						FillSerializedFields(value, depth - 1);
						f.SetValue(o, value);
					}
				}
			}
		}

		static bool IsSerializableClass(System.Type type)
		{
			return type.IsClass && !type.IsAbstract && !type.IsGenericType && type.IsSerializable && !typeof(Object).IsAssignableFrom(type)
				&& type.Assembly != typeof(object).Assembly && type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, System.Type.EmptyTypes, null) != null;
		}

		internal static void Awake(Component c)
		{
			if (c.awoken || c.destroyed)
			{
				return;
			}
			c.awoken = true;
			if (c is MonoBehaviour)
			{
				EnginePlayer.SendMessage(c, "Awake");
			}
		}

		internal static void Enable(Component c)
		{
			if (c is Behaviour b && b.enabled && b.awoken && !b.enabledInEffect && !b.destroyed)
			{
				b.enabledInEffect = true;
				if (b is MonoBehaviour)
				{
					EnginePlayer.SendMessage(b, "OnEnable");
				}
			}
		}

		internal static void Disable(Component c)
		{
			if (c is Behaviour b && b.enabledInEffect)
			{
				b.enabledInEffect = false;
				if (b is MonoBehaviour)
				{
					EnginePlayer.SendMessage(b, "OnDisable");
				}
			}
		}

		internal static void HierarchyActiveChanged(GameObject go, bool active)
		{
			foreach (Component c in go.components.ToList())
			{
				if (!go.activeInHierarchy && active)
				{
					return;
				}
				if (active)
				{
					Awake(c);
					Enable(c);
				}
				else
				{
					Disable(c);
					if (c is MonoBehaviour mb)
					{
						EnginePlayer.StopCoroutines(mb, r => true);
					}
				}
			}
			foreach (Transform child in go.transform.children.ToList())
			{
				if (child.gameObject.activeSelf && !child.gameObject.destroyed)
				{
					HierarchyActiveChanged(child.gameObject, active);
				}
			}
		}

		internal static void DestroyComponent(Component c)
		{
			if (c.destroyed)
			{
				return;
			}
			Disable(c);
			if (c is MonoBehaviour mb)
			{
				EnginePlayer.StopCoroutines(mb, r => true);
				EnginePlayer.CancelInvokes(mb, null);
				if (c.awoken)
				{
					EnginePlayer.SendMessage(c, "OnDestroy");
				}
			}
			c.destroyed = true;
		}
	}
}
