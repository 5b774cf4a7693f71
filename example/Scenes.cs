// The engine's part of a scene load: the root objects each scene file would hold (Login, Game),
// built when the client loads the scene. The scene files and panel prefabs are not in the tree:
// each scene offers every panel of the client as a blank placeholder (the panel's view and
// presenters and blank widgets, PlaceholderPrefab), on its sorting layer, imported when the client
// first asks for it; scene objects are blank placeholders of their components too.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Code.Components.Interface;
using Assets.Code.Components.Interface.InputControl;
using Assets.UI_Resources.UI_Scripts;
using Assets.UI_Resources.UI_Scripts.Panels;
using Assets.UI_Resources.UI_Scripts.Panels.Inventory;
using Assets.UI_Resources.UI_Scripts.Panels.PlayerSummary;
using Prosper.UI;
using Prosper.UI.Popup;
using Starborne.Client.Assets.UI_Resources.UI_Scripts;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Utility;
using Starborne.Client.UI_Resources.UI_Scripts.Panels.ShipyardPanel;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
	public static partial class Scenes
	{
		private static UI_Prefab[] _panels;

		private static GameObject _headerPrefab;

		private static readonly Dictionary<string, GameObject> _roots = new Dictionary<string, GameObject>();

		/// <summary>
		/// Registers the scenes' builders with the engine stand-in.
		/// </summary>
		public static void Register()
		{
			EnginePlayer.SceneBuilders["Login"] = () =>
			{
				// The main layer holds one panel at a time: login, registration, EULA, server list.
				ScenePanels(new[] { UI_Manager.SortingLayers.Main });
				new GameObject("MainMenu").AddComponent<MainMenu>();
			};
			// The game scene: the views the loading and playing states and the handlers use. The
			// disconnection dialog is there from the start, hidden, so it hears the peer drop; the
			// empire navigator is on the HUD from the start, on a layer of its own, and so is the
			// cell information panel, made after the map's objects (its presenter reads the camera
			// and the display state as it wakes).
			EnginePlayer.SceneBuilders["Game"] = () =>
			{
				MapObjects();
				ScenePanels(new[] { UI_Manager.SortingLayers.Main, UI_Manager.SortingLayers.Exclusive }, new[] { typeof(DisconnectionDialog), typeof(EmpireNavigator), typeof(CellInformation) }.Concat(SidePanels).Concat(TopBar).ToArray());
				Root("CellSelectionHandler", typeof(CellSelectionHandler));
				Root("UI_ButtonHelper", typeof(UI_ButtonHelper));
				Root("ViewShipScene", typeof(ViewShipScene));
				Root("UnitStringHelper", typeof(UnitStringHelper));
				SocialScene();
				InventoryScene();
				Board();
			};
		}

		/// <summary>
		/// A scene root object with the components, its references filled with blank objects.
		/// </summary>
		public static GameObject Root(string name, params Type[] components)
		{
			GameObject prefab;
			if (!_roots.TryGetValue(name, out prefab))
			{
				prefab = _roots[name] = PlaceholderPrefab.Create(name, components);
			}
			var root = UnityEngine.Object.Instantiate(prefab);
			root.name = name;
			return root;
		}

		/// <summary>
		/// The scene's UI_ScenePanels with one layer root per sorting layer and every panel,
		/// its fields set before it wakes, as the engine sets a scene object's fields; the solo
		/// layers given get their dismiss masks, and the views given are made when the scene loads.
		/// </summary>
		public static UI_ScenePanels ScenePanels(UI_Manager.SortingLayers[] soloLayers = null, params Type[] onAtLoad)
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

			// The canvas goes with the scene's panels when they are destroyed.
			var holder = new GameObject("UI_ScenePanels");
			holder.SetActive(false);
			canvas.transform.SetParent(holder.transform, false);
			var scenePanels = holder.AddComponent<UI_ScenePanels>();
			scenePanels.SortingLayerTransforms = layers.ToArray();
			scenePanels.PanelPrefabs = Panels()
				.Select(panel => new UI_Prefab { Prefab = panel.Prefab, Layer = panel.Layer, IsOn = onAtLoad.Any(view => panel.Prefab.GetComponent(view)) })
				.ToArray();
			scenePanels.LayerMasks = (soloLayers ?? new UI_Manager.SortingLayers[0]).Select(soloLayer =>
			{
				var mask = new GameObject("DismissMask", typeof(RectTransform));
				mask.transform.SetParent(layers.Single(l => l.LayerTransformType == soloLayer).transform, false);
				mask.SetActive(false);
				return new UI_ScenePanels.DismissMask { Layer = soloLayer, Mask = mask };
			}).ToArray();
			holder.SetActive(true);
			return scenePanels;
		}

		/// <summary>
		/// A placeholder prefab for each view of the client, with the presenters of that view.
		/// Dialogs go on the dialog layer, the avatar selection that opens over a panel and the
		/// inventory on the exclusive layer, the chat, notifications and top bar on the side layer,
		/// the empire navigator on the anchored layer, the rest on the main layer.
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
					Prefab = Panel(view),
					Layer = view.Name.Contains("Dialog") || view.Name.StartsWith("Generic") ? UI_Manager.SortingLayers.Dialog
						: view == typeof(AvatarSelectionPanel) || view == typeof(InventoryPanel) ? UI_Manager.SortingLayers.Exclusive
						: SidePanels.Contains(view) || TopBar.Contains(view) ? UI_Manager.SortingLayers.Side
						: view == typeof(EmpireNavigator) ? UI_Manager.SortingLayers.Anchored : UI_Manager.SortingLayers.Main
				})
				.ToArray();
			return _panels;
		}

		/// <summary>
		/// A panel prefab: the view with its presenters, furnished (a panel that another holds is
		/// made the same way).
		/// </summary>
		private static GameObject Panel(Type view)
		{
			return Furnish(PlaceholderPrefab.Create(view.Name, new[] { view }.Concat(view.Assembly.GetTypes().Where(p => IsPresenterOf(p, view))).ToArray()));
		}

		/// <summary>
		/// What the panel prefabs carry beside their references: a panel's header bar (a
		/// PanelHeader whose header has its title label and close trigger), input fields with their text component (the input
		/// dialog's with its LayoutElement), navigation rows that
		/// are toggles, scroll views as the editor makes them, each with its two scrollbars and
		/// the client's ScrollRectHelper that the list views look for, avatar images that show a
		/// sprite on their image (no shader art), and the rows that a prefab field names by no
		/// component: a start sector, an IntegerToggle on its own toggle, and an avatar slot, a
		/// toggle with its avatar image.
		/// </summary>
		private static GameObject Furnish(GameObject prefab)
		{
			FurnishSocial(prefab);
			FurnishAccount(prefab);
			FurnishMap(prefab);
			if (prefab.GetComponent<ViewElementFade>() || prefab.GetComponent<PanelHeader>())
			{
				var header = prefab.GetComponent<PanelHeader>() ?? prefab.AddComponent<PanelHeader>();
				header.HeaderPrefab = _headerPrefab ?? (_headerPrefab = PlaceholderPrefab.Create("Header", typeof(RectTransform), typeof(TextMeshProUGUI), typeof(EventTrigger)));
			}
			foreach (var field in prefab.GetComponentsInChildren<TMP_InputField>(true))
			{
				if (field.textComponent == null)
				{
					var text = new GameObject("Text", typeof(RectTransform));
					text.transform.SetParent(field.transform, false);
					field.textComponent = text.AddComponent<TextMeshProUGUI>();
				}
			}
			var prompt = prefab.GetComponent<GenericInputFieldDialog>();
			if (prompt && !prompt.InputField.GetComponent<LayoutElement>())
			{
				prompt.InputField.gameObject.AddComponent<LayoutElement>();
			}
			foreach (var row in WithPrefabs(prefab).SelectMany(p => p.GetComponentsInChildren<NavigationItem>(true)))
			{
				if (!row.GetComponent<ToggleCustom>())
				{
					row.gameObject.AddComponent<ToggleCustom>();
				}
			}
			foreach (var scrollRect in prefab.GetComponentsInChildren<ScrollRect>(true))
			{
				scrollRect.horizontalScrollbar = scrollRect.horizontalScrollbar ?? NewScrollbar(scrollRect, "Scrollbar Horizontal");
				scrollRect.verticalScrollbar = scrollRect.verticalScrollbar ?? NewScrollbar(scrollRect, "Scrollbar Vertical");
				if (!scrollRect.GetComponent<ScrollRectHelper>())
				{
					scrollRect.gameObject.AddComponent<ScrollRectHelper>();
				}
			}
			FurnishFleets(prefab);
			var creation = prefab.GetComponent<CreatePlayerPanel>();
			if (creation)
			{
				creation.SectorItemPrefab = IntegerToggleRow("SectorItem");
			}
			var avatars = prefab.GetComponent<AvatarSelectionPanel>();
			if (avatars)
			{
				avatars.Prefab = PlaceholderPrefab.Create("AvatarSlot", typeof(RectTransform), typeof(Toggle), typeof(Image), typeof(AvatarImage));
				avatars.Prefab.GetComponent<AvatarImage>().SimpleMode = true;
				avatars.DisplayList.gameObject.AddComponent<ToggleGroup>();
			}
			foreach (var avatar in prefab.GetComponentsInChildren<AvatarImage>(true))
			{
				avatar.SimpleMode = true;
				if (!avatar.GetComponent<Image>())
				{
					avatar.gameObject.AddComponent<Image>();
				}
			}
			FurnishInventory(prefab);
			return prefab;
		}

		private static Scrollbar NewScrollbar(ScrollRect scrollRect, string name)
		{
			var scrollbar = new GameObject(name, typeof(RectTransform));
			scrollbar.transform.SetParent(scrollRect.transform, false);
			return scrollbar.AddComponent<Scrollbar>();
		}

		/// <summary>
		/// A presenter of the view: a component that reads the view through its public View (the
		/// Presenter&lt;View&gt; base's, or its own property or field of the view's type).
		/// </summary>
		private static bool IsPresenterOf(Type type, Type view)
		{
			return typeof(MonoBehaviour).IsAssignableFrom(type) && !type.IsAbstract && !typeof(AViewElement).IsAssignableFrom(type)
				&& type.GetMembers(BindingFlags.Public | BindingFlags.Instance).Any(m => m.Name == "View" && ((m as PropertyInfo)?.PropertyType ?? (m as FieldInfo)?.FieldType) == view);
		}
	}
}
