using System;
using UnityEngine;

namespace Assets.UI_Resources.UI_Scripts
{
	/// <summary>
	/// A panel prefab a scene offers, the sorting layer it is placed on, and whether it is
	/// instantiated when the scene's panels load (IsOn) or only when first asked for.
	/// </summary>
	[Serializable]
	public class UI_Prefab
	{
		public GameObject Prefab;

		public UI_Manager.SortingLayers Layer;

		public bool IsOn;
	}
}
