// Stand-in for the engine's UnityEngine.Component and Behaviour: a part of a game object, reaching
// its game object, transform and sibling components; a behaviour can be enabled or disabled.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject owner;

		internal bool awoken;

		public GameObject gameObject
		{
			get { return owner; }
		}

		public Transform transform
		{
			get { return owner?.transform; }
		}

		public string tag
		{
			get { return owner.tag; }
			set { owner.tag = value; }
		}

		internal override string GetName()
		{
			return owner?.name;
		}

		internal override void SetName(string value)
		{
			if (owner != null)
			{
				owner.name = value;
			}
		}

		public T GetComponent<T>()
		{
			return owner.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return owner.GetComponent(type);
		}

		public T[] GetComponents<T>()
		{
			return owner.GetComponents<T>();
		}

		public void GetComponents<T>(List<T> results)
		{
			owner.GetComponents(results);
		}

		public T GetComponentInChildren<T>()
		{
			return owner.GetComponentInChildren<T>();
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return owner.GetComponentInChildren<T>(includeInactive);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return owner.GetComponentsInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return owner.GetComponentsInChildren<T>(includeInactive);
		}

		public void GetComponentsInChildren<T>(List<T> results)
		{
			owner.GetComponentsInChildren(results);
		}

		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
		{
			owner.GetComponentsInChildren(includeInactive, results);
		}

		public T GetComponentInParent<T>()
		{
			return owner.GetComponentInParent<T>();
		}

		internal override void DestroyNow()
		{
			// A Transform is silently kept here, whereas Unity refuses to destroy it and logs an
			// error.
			if (destroyed || this is Transform)
			{
				return;
			}
			Lifecycle.DestroyComponent(this);
			owner?.components.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		bool enabledValue = true;

		internal bool enabledInEffect;

		internal bool started;

		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if (enabledValue == value)
				{
					return;
				}
				enabledValue = value;
				if (owner != null && awoken && owner.activeInHierarchy)
				{
					if (value)
					{
						Lifecycle.Enable(this);
					}
					else
					{
						Lifecycle.Disable(this);
					}
				}
			}
		}

		internal void SetEnabledQuietly(bool value)
		{
			enabledValue = value;
		}

		public bool isActiveAndEnabled
		{
			get { return enabledValue && owner != null && owner.activeInHierarchy; }
		}
	}
}
