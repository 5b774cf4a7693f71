// Part of the engine stand-in: blank placeholders for the prefab assets (the panels, widgets and
// scene objects the editor would have made) that are not in the tree. A placeholder carries the
// project's components, and each serialized reference they hold to another object is a blank
// child object carrying the referenced component, or the component itself where the object
// carries it; a "…Prefab" reference is a prefab asset of its own, not a child; a field the
// inspector hides is set by the code at run time and stays empty; a number with a range is kept
// inside it, as the inspector keeps it; no art, no layout.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class PlaceholderPrefab
	{
		/// <summary>How deep blank children are made for the references of blank children.</summary>
		private const int Depth = 4;

		private static GameObject assets;

		/// <summary>
		/// A prefab asset: an object under an inactive holder that lives for the whole run, so its
		/// components do not wake until a copy of it is instantiated.
		/// </summary>
		public static GameObject Create(string name, params Type[] components)
		{
			return Create(name, Depth, components);
		}

		private static GameObject Create(string name, int depth, params Type[] components)
		{
			if (assets == null)
			{
				assets = new GameObject("Prefab assets");
				assets.SetActive(false);
				Object.DontDestroyOnLoad(assets);
			}
			GameObject prefab = new GameObject(name);
			prefab.transform.SetParent(assets.transform, false);
			foreach (Type type in components)
			{
				prefab.AddComponent(type);
			}
			FillReferences(prefab, depth);
			return prefab;
		}

		private static void FillReferences(GameObject owner, int depth)
		{
			if (depth == 0)
			{
				return;
			}
			foreach (Component component in owner.GetComponents<Component>())
			{
				for (Type t = component.GetType(); t != null && t != typeof(MonoBehaviour) && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if ((!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) || f.IsNotSerialized || f.IsInitOnly
							|| f.IsDefined(typeof(HideInInspector), true) || f.IsDefined(typeof(Sirenix.OdinInspector.HideInEditorModeAttribute), true))
						{
							continue;
						}
						// The inspector keeps a number with a range inside it.
						RangeAttribute range = (RangeAttribute)Attribute.GetCustomAttribute(f, typeof(RangeAttribute));
						if (range != null && f.FieldType == typeof(float))
						{
							f.SetValue(component, Mathf.Clamp((float)f.GetValue(component), range.min, range.max));
						}
						if (f.GetValue(component) != null)
						{
							continue;
						}
						bool prefab = f.Name.EndsWith("Prefab");
						if (f.FieldType == typeof(GameObject))
						{
							// A prefab field named after a component of the project (NewsListItemPrefab) carries it.
							Type named = t.Assembly.GetTypes().FirstOrDefault(c => typeof(Component).IsAssignableFrom(c) && !c.IsAbstract && c.Name == f.Name.Replace("Prefab", ""));
							Type[] carried = named != null ? new[] { typeof(RectTransform), named } : new[] { typeof(RectTransform) };
							if (prefab)
							{
								f.SetValue(component, Create(f.Name, depth - 1, carried));
								continue;
							}
							GameObject child = Child(owner, f.Name);
							if (named != null)
							{
								child.AddComponent(named);
								FillReferences(child, depth - 1);
							}
							f.SetValue(component, child);
						}
						else if (prefab && typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract)
						{
							f.SetValue(component, Create(f.Name, depth - 1, new[] { typeof(RectTransform), f.FieldType }.Distinct().ToArray()).GetComponent(f.FieldType));
						}
						else if (typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract && f.FieldType != t && owner.GetComponent(f.FieldType)
							&& f.FieldType.Assembly == t.Assembly)
						{
							// A presenter's view, a view's presenter: the component the object carries itself.
							f.SetValue(component, owner.GetComponent(f.FieldType));
						}
						else if (typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract)
						{
							GameObject child = Child(owner, f.Name);
							Component referenced = child.GetComponent(f.FieldType) ?? child.AddComponent(f.FieldType);
							f.SetValue(component, referenced);
							PointBack(referenced, component);
							FillReferences(child, depth - 1);
						}
					}
				}
			}
		}

		/// <summary>
		/// A view's presenter on another object refers back to that view.
		/// </summary>
		private static void PointBack(Component referenced, Component referrer)
		{
			for (Type t = referenced.GetType(); t != null && t != typeof(MonoBehaviour) && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsDefined(typeof(HideInInspector), true)
						&& f.FieldType.Assembly != typeof(Object).Assembly && f.FieldType.IsInstanceOfType(referrer) && f.GetValue(referenced) == null)
					{
						f.SetValue(referenced, referrer);
					}
				}
			}
		}

		private static GameObject Child(GameObject owner, string name)
		{
			GameObject child = new GameObject(name, typeof(RectTransform));
			child.transform.SetParent(owner.transform, false);
			return child;
		}
	}
}
