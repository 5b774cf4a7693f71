using Assets.Code.Components.Interface;
using UnityEngine;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
	/// <summary>
	/// Base for presenters; the view must be a component on the same GameObject.
	/// </summary>
	public class Presenter<T> : MonoBehaviour where T : AViewElement
	{
		/// <summary>
		/// Called to get access to the objects that were built by the presenter.
		/// </summary>
		private T _view;

		/// <summary>
		/// Cached on first access; a missing component is looked up again on each call.
		/// </summary>
		public T View => _view ?? (_view = GetComponent<T>());

    }
}
