// Part of the engine stand-in: the copy that Object.Instantiate makes of a game object, its
// components and its children, with references inside the copied hierarchy pointed at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class ObjectCopier
	{
		internal static GameObject CopyGameObject(GameObject original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
		{
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceComparer.Instance);
			List<(Component from, Component to)> pairs = new List<(Component, Component)>();
			GameObject copy = CreateShells(original, map, pairs);
			copy.name = original.name + "(Clone)";
			foreach ((Component from, Component to) in pairs)
			{
				CopyFields(from, to, map);
			}
			Transform t = copy.transform;
			if (parent != null)
			{
				t.SetParentQuietly(parent);
				if (worldPositionStays && position == null)
				{
					t.position = original.transform.position;
					t.rotation = original.transform.rotation;
				}
			}
			if (position != null)
			{
				t.position = position.Value;
				t.rotation = rotation.Value;
			}
			if (copy.activeInHierarchy)
			{
				Lifecycle.HierarchyActiveChanged(copy, true);
			}
			return copy;
		}

		static GameObject CreateShells(GameObject original, Dictionary<object, object> map, List<(Component, Component)> pairs)
		{
			bool rect = original.transform is RectTransform;
			GameObject copy = rect ? new GameObject(original.name, typeof(RectTransform)) : new GameObject(original.name);
			copy.SetActiveQuietly(original.activeSelf);
			copy.tag = original.tag;
			copy.layer = original.layer;
			map[original] = copy;
			map[original.transform] = copy.transform;
			copy.transform.CopyLocalFrom(original.transform);
			pairs.Add((original.transform, copy.transform));
			foreach (Component c in original.components)
			{
				if (c is Transform || c.destroyed)
				{
					continue;
				}
				Component clone = (Component)Activator.CreateInstance(c.GetType(), true);
				clone.owner = copy;
				copy.components.Add(clone);
				map[c] = clone;
				pairs.Add((c, clone));
			}
			foreach (Transform child in original.transform.children)
			{
				GameObject childCopy = CreateShells(child.gameObject, map, pairs);
				childCopy.transform.SetParentQuietly(copy.transform);
				childCopy.transform.CopyLocalFrom(child);
			}
			return copy;
		}

		static bool IsStandIn(Type type)
		{
			return type.Assembly == typeof(ObjectCopier).Assembly;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(Transform) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				bool standIn = IsStandIn(t);
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (field.IsInitOnly || field.IsNotSerialized || typeof(Delegate).IsAssignableFrom(field.FieldType))
					{
						continue;
					}
					if (!standIn && !field.IsPublic && field.GetCustomAttribute<SerializeField>() == null)
					{
						continue;
					}
					field.SetValue(to, CopyValue(field.GetValue(from), map, standIn));
				}
			}
			if (from is Behaviour b)
			{
				((Behaviour)to).SetEnabledQuietly(b.enabled);
			}
		}

		static object CopyValue(object value, Dictionary<object, object> map, bool standIn)
		{
			if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
			{
				return value;
			}
			if (map.TryGetValue(value, out object mapped))
			{
				return mapped;
			}
			if (value is Object || value is Delegate || value.GetType().IsValueType || value is Type || value is MemberInfo)
			{
				return value;
			}
			Type type = value.GetType();
			if (value is Array array)
			{
				Array arrayCopy = Array.CreateInstance(type.GetElementType(), array.Length);
				map[value] = arrayCopy;
				for (int i = 0; i < array.Length; i++)
				{
					arrayCopy.SetValue(CopyValue(array.GetValue(i), map, standIn), i);
				}
				return arrayCopy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList listCopy = (IList)Activator.CreateInstance(type);
				map[value] = listCopy;
				foreach (object item in (IList)value)
				{
					listCopy.Add(CopyValue(item, map, standIn));
				}
				return listCopy;
			}
			// Dictionary fields are deep-copied into the clone here. Unity does not serialize
			// dictionaries, so Unity's clone keeps whatever its own constructor or field
			// initializer made.
			if (value is IDictionary dictionary && type.GetConstructor(Type.EmptyTypes) != null)
			{
				IDictionary dictionaryCopy = (IDictionary)Activator.CreateInstance(type);
				map[value] = dictionaryCopy;
				foreach (DictionaryEntry entry in dictionary)
				{
					dictionaryCopy[CopyValue(entry.Key, map, standIn)] = CopyValue(entry.Value, map, standIn);
				}
				return dictionaryCopy;
			}
			// HashSet fields are copied here too, although Unity does not serialize them. In Unity
			// the clone keeps its own initial set instead.
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(HashSet<>))
			{
				object setCopy = Activator.CreateInstance(type);
				map[value] = setCopy;
				MethodInfo add = type.GetMethod("Add");
				foreach (object item in (IEnumerable)value)
				{
					add.Invoke(setCopy, new[] { CopyValue(item, map, standIn) });
				}
				return setCopy;
			}
			// A non-[Serializable] class value is handed over as is, so the clone shares that
			// object with the original. Unity skips such fields, so its clone keeps the value its
			// own constructor gave.
			if (!standIn && !type.IsSerializable && !IsStandIn(type))
			{
				return value;
			}
			if (type.Namespace != null && type.Namespace.StartsWith("System", StringComparison.Ordinal))
			{
				return value;
			}
			object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(type, true)
				: System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
			map[value] = copy;
			CopyFields(value, copy, map);
			return copy;
		}

		sealed class ReferenceComparer : IEqualityComparer<object>
		{
			internal static readonly ReferenceComparer Instance = new ReferenceComparer();

			public new bool Equals(object x, object y)
			{
				return ReferenceEquals(x, y);
			}

			public int GetHashCode(object obj)
			{
				return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
			}
		}
	}
}
