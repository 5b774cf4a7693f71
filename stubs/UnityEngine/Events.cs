// Stand-in for the engine's UnityEngine.Events (UnityEvent, UnityEvent<T...>, UnityAction): events
// whose listeners are added in code and called in the order they were added.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public abstract class UnityEventBase
	{
		[NonSerialized]
		internal List<Delegate> listeners = new List<Delegate>();

		internal List<Delegate> Listeners
		{
			get { return listeners ??= new List<Delegate>(); }
		}

		public int GetPersistentEventCount()
		{
			// This always returns 0, since this stub has no persistent (Inspector-set) listeners,
			// whereas Unity counts them.
			return 0;
		}

		public void RemoveAllListeners()
		{
			Listeners.Clear();
		}

		internal void Add(Delegate call)
		{
			if (call != null)
			{
				Listeners.Add(call);
			}
		}

		internal void Remove(Delegate call)
		{
			int index = Listeners.FindLastIndex(d => d.Equals(call));
			if (index >= 0)
			{
				Listeners.RemoveAt(index);
			}
		}

		internal IEnumerable<T> Calls<T>() where T : Delegate
		{
			return Listeners.ToList().Cast<T>();
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { Add(call); }

		public void RemoveListener(UnityAction call) { Remove(call); }

		public void Invoke()
		{
			foreach (UnityAction call in Calls<UnityAction>())
			{
				call();
			}
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { Add(call); }

		public void RemoveListener(UnityAction<T0> call) { Remove(call); }

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in Calls<UnityAction<T0>>())
			{
				call(arg0);
			}
		}
	}
}
