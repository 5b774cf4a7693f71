// The engine's part of a scene load: the root objects each scene file would hold, built when the
// client loads the scene. The scene files and panel prefabs are not in the tree: each scene offers
// every panel of the client as a blank placeholder (the panel's view and presenters and blank
// widgets, PlaceholderPrefab), on its sorting layer, imported when the client first asks for it.
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Components.Interface;
using Assets.UI_Resources.UI_Scripts;
using Assets.UI_Resources.UI_Scripts.Panels;
using Starborne.Client.Assets.UI_Resources.UI_Scripts;
using UnityEngine;

namespace Example
{
	public static class Scenes
	{
		private static UI_Prefab[] _panels;

		/// <summary>
		/// Registers the scenes' builders with the engine stand-in.
		/// </summary>
		public static void Register()
		{
			EnginePlayer.SceneBuilders["Login"] = () =>
			{
				new GameObject("UI_PanelManager").AddComponent<UI_PanelManager>();
				ScenePanels();
				new GameObject("MainMenu").AddComponent<MainMenu>();
			};
		}

		/// <summary>
		/// The scene's UI_ScenePanels with one layer root per sorting layer and every panel,
		/// its fields set before it wakes, as the engine sets a scene object's fields.
		/// </summary>
		public static UI_ScenePanels ScenePanels()
		{
			var canvas = new GameObject("Canvas", typeof(RectTransform));
			var layers = new List<UI_LayerTransform>();
			foreach (UI_Manager.SortingLayers layer in Enum.GetValues(typeof(UI_Manager.SortingLayers)))
			{
				var layerObject = new GameObject(layer.ToString(), typeof(RectTransform));
				layerObject.transform.SetParent(canvas.transform, false);
				var layerTransform = layerObject.AddComponent<UI_LayerTransform>();
				layerTransform.LayerTransformType = layer;
				layers.Add(layerTransform);
			}

			var holder = new GameObject("UI_ScenePanels");
			holder.SetActive(false);
			var scenePanels = holder.AddComponent<UI_ScenePanels>();
			scenePanels.SortingLayerTransforms = layers.ToArray();
			scenePanels.PanelPrefabs = Panels();
			holder.SetActive(true);
			return scenePanels;
		}

		/// <summary>
		/// A placeholder prefab for each view of the client, with the presenters of that view.
		/// Dialogs go on the dialog layer, the rest on the main layer.
		/// </summary>
		private static UI_Prefab[] Panels()
		{
			if (_panels != null)
			{
				return _panels;
			}
			var types = typeof(UI_PanelManager).Assembly.GetTypes();
			_panels = types
				.Where(t => typeof(AViewElement).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericType)
				.Select(view => new UI_Prefab
				{
					Prefab = PlaceholderPrefab.Create(view.Name, new[] { view }.Concat(types.Where(p => IsPresenterOf(p, view))).ToArray()),
					Layer = view.Name.Contains("Dialog") || view.Name.StartsWith("Generic") ? UI_Manager.SortingLayers.Dialog : UI_Manager.SortingLayers.Main
				})
				.ToArray();
			return _panels;
		}

		private static bool IsPresenterOf(Type type, Type view)
		{
			for (var t = type; t != null && !type.IsAbstract; t = t.BaseType)
			{
				if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Presenter<>) && t.GetGenericArguments()[0] == view)
				{
					return true;
				}
			}
			return false;
		}
	}
}
