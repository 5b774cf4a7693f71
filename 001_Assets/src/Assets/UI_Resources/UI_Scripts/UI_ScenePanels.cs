using System;
using Starborne.Client.Assets.UI_Resources.UI_Scripts;
using UnityEngine;

namespace Assets.UI_Resources.UI_Scripts
{
	/// <summary>
	/// The panels of one scene: the roots of its sorting layers, the panel prefabs it offers and the
	/// dismiss mask of each solo layer. They are handed to the panel manager when the scene loads,
	/// before any Start asks for a panel, and taken back when the scene goes.
	/// </summary>
	public class UI_ScenePanels : MonoBehaviour
	{
		/// <summary>
		/// The mask that closes the open panel of a solo layer when clicked.
		/// </summary>
		[Serializable]
		public class DismissMask
		{
			public UI_Manager.SortingLayers Layer;

			public GameObject Mask;
		}

		public UI_LayerTransform[] SortingLayerTransforms = new UI_LayerTransform[0];

		public UI_Prefab[] PanelPrefabs = new UI_Prefab[0];

		public DismissMask[] LayerMasks = new DismissMask[0];

		protected void Awake()
		{
			SingletonMonoBehaviour<UI_PanelManager>.Instance.LoadScenePanels(this);
		}

		protected void OnDestroy()
		{
			var panelManager = SingletonMonoBehaviour<UI_PanelManager>.Instance;
			if (panelManager)
			{
				panelManager.UnloadScenePanels(this);
			}
		}
	}
}
