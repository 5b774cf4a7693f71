// Stand-in for the engine's UnityEngine.GameObject: a named object holding components and a
// transform, with its active flag, tag and layer, and look-up by name and tag.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> all = new List<GameObject>();

		internal readonly List<Component> components = new List<Component>();

		internal Scene sceneValue;

		bool activeSelfValue = true;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, Type.EmptyTypes)
		{
		}

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			sceneValue = SceneManager.CreationScene;
			Transform t = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
			t.owner = this;
			this.components.Add(t);
			transform = t;
			all.Add(this);
			foreach (Type type in components)
			{
				if (type != typeof(RectTransform) && type != typeof(Transform))
				{
					AddComponent(type);
				}
			}
		}

		public Transform transform { get; internal set; }

		public GameObject gameObject
		{
			get { return this; }
		}

		public string tag { get; set; } = "Untagged";

		/// <summary>
		/// Any int is stored here, unlike Unity, which accepts only layers 0 to 31 and logs an
		/// error for others.
		/// </summary>
		public int layer { get; set; }

		public Scene scene
		{
			get
			{
				GameObject root = transform.root.gameObject;
				return root.persistent ? Scene.dontDestroyOnLoad : root.sceneValue;
			}
		}

		public bool activeSelf
		{
			get { return activeSelfValue; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (destroyed || !activeSelfValue)
				{
					return false;
				}
				Transform parent = transform.parent;
				return parent == null || parent.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (activeSelfValue == value || destroyed)
			{
				return;
			}
			bool was = activeInHierarchy;
			activeSelfValue = value;
			bool now = activeInHierarchy;
			if (was != now)
			{
				Lifecycle.HierarchyActiveChanged(this, now);
			}
		}

		internal void SetActiveQuietly(bool value)
		{
			activeSelfValue = value;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(RectTransform) && !(transform is RectTransform))
			{
				RectTransform rect = new RectTransform();
				rect.owner = this;
				rect.TakeOver(transform);
				components[components.IndexOf(transform)] = rect;
				transform.destroyed = true;
				transform = rect;
				return rect;
			}
			if (typeof(Transform).IsAssignableFrom(componentType))
			{
				return componentType.IsInstanceOfType(transform) ? transform : null;
			}
			foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type type in new[] { required.m_Type0, required.m_Type1, required.m_Type2 })
				{
					if (type != null && GetComponent(type) == null)
					{
						AddComponent(type);
					}
				}
			}
			Component component = (Component)Activator.CreateInstance(componentType, true);
			Lifecycle.FillSerializedFields(component);
			component.owner = this;
			components.Add(component);
			if (activeInHierarchy)
			{
				Lifecycle.Awake(component);
				Lifecycle.Enable(component);
			}
			return component;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
			{
				if (c is T t && !c.destroyed)
				{
					return t;
				}
			}
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
		}

		public T[] GetComponents<T>()
		{
			return components.Where(c => !c.destroyed).OfType<T>().ToArray();
		}

		public void GetComponents<T>(List<T> results)
		{
			results.Clear();
			results.AddRange(GetComponents<T>());
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> result = new List<T>();
			Collect(this, includeInactive, result);
			return result.ToArray();
		}

		public void GetComponentsInChildren<T>(List<T> results)
		{
			GetComponentsInChildren(false, results);
		}

		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
		{
			results.Clear();
			Collect(this, includeInactive, results);
		}

		static void Collect<T>(GameObject go, bool includeInactive, List<T> result)
		{
			if (!includeInactive && !go.activeInHierarchy)
			{
				return;
			}
			result.AddRange(go.GetComponents<T>());
			foreach (Transform child in go.transform.children.ToList())
			{
				Collect(child.gameObject, includeInactive, result);
			}
		}

		public T GetComponentInParent<T>()
		{
			return GetComponentsInParent<T>(false).FirstOrDefault();
		}

		T[] GetComponentsInParent<T>(bool includeInactive)
		{
			List<T> result = new List<T>();
			for (Transform t = transform; t != null; t = t.parent)
			{
				if (includeInactive || t.gameObject.activeInHierarchy)
				{
					result.AddRange(t.gameObject.GetComponents<T>());
				}
			}
			return result.ToArray();
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string path = name.TrimStart('/');
				string first = path.Split('/')[0];
				foreach (GameObject root in all.Where(g => !g.destroyed && g.transform.parent == null && g.name == first && g.activeInHierarchy).ToList())
				{
					Transform found = path.Length == first.Length ? root.transform : root.transform.Find(path.Substring(first.Length + 1));
					if (found != null && found.gameObject.activeInHierarchy)
					{
						return found.gameObject;
					}
				}
				return null;
			}
			return all.FirstOrDefault(g => !g.destroyed && g.name == name && g.activeInHierarchy);
		}

		/// <summary>
		/// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return all.Where(g => !g.destroyed && g.tag == tag && g.activeInHierarchy).ToArray();
		}

		internal override void DestroyNow()
		{
			if (destroyed)
			{
				return;
			}
			if (activeInHierarchy)
			{
				Lifecycle.HierarchyActiveChanged(this, false);
			}
			foreach (Transform child in transform.children.ToList())
			{
				child.gameObject.DestroyNow();
			}
			foreach (Component c in components.ToList())
			{
				Lifecycle.DestroyComponent(c);
			}
			transform.DetachFromParent();
			destroyed = true;
			all.Remove(this);
		}
	}
}
