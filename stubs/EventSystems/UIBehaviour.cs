// Stand-in for the engine's UnityEngine.EventSystems.UIBehaviour: the base of the UI components,
// whose engine messages are virtual so a UI component can override them.
using UnityEngine;

namespace UnityEngine.EventSystems
{
	/// <summary>
	/// A MonoBehaviour whose Awake, OnEnable, Start, OnDisable and OnDestroy can be overridden.
	/// </summary>
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake()
		{
		}

		protected virtual void OnEnable()
		{
		}

		protected virtual void Start()
		{
		}

		protected virtual void OnDisable()
		{
		}

		protected virtual void OnDestroy()
		{
		}

		/// <summary>
		/// Whether the component is enabled on an active game object.
		/// </summary>
		public virtual bool IsActive()
		{
			return isActiveAndEnabled;
		}

		/// <summary>
		/// Whether the component has been destroyed (the engine's == null test).
		/// </summary>
		public bool IsDestroyed()
		{
			return this == null;
		}
	}
}
