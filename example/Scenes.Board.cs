// The engine's part for the board of the Game scene: the objects that hear the pointer on the map
// (event system, UI camera, board raycaster and event handler), the cell's right-click menu and
// the handlers that fill it, the fleet operation's ghost arrow, and the cell's side panels, each
// with the placeholder prefabs its code instantiates.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Code.Components.Interface;
using Assets.Code.Components.UI;
using Assets.UI_Resources.UI_Scripts;
using Assets.UI_Resources.UI_Scripts.Handlers;
using Assets.UI_Resources.UI_Scripts.Panels;
using Assets.UI_Resources.UI_Scripts.Panels.FleetOperations;
using Starborne.Client.Assets.Code.Systems.UI;
using Starborne.Client.ContextHandling;
using Starborne.Client.UI;
using TMPro;
using UnityCode;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

namespace Example
{
	public static partial class Scenes
	{
		/// <summary>
		/// The board's scene objects.
		/// </summary>
		private static void Board()
		{
			Root("EventSystem", typeof(EventSystem));
			Root("UI_Camera", typeof(Camera), typeof(UI_Camera), typeof(BloomOptimized));
			Root("Board", typeof(BoardRaycaster), typeof(BoardEventHandler));
			Root("ContextHandlers", typeof(CellContextHandler), typeof(AdminContextHandler), typeof(DebugContextHandler), typeof(TradeContextHandler), typeof(OperativeContextHandler));
			Root("FleetOperationHandler", typeof(FleetOperationHandler), typeof(GhostMovementHandler));
			Root("SimpleMovementRenderer", typeof(SimpleMovementRenderer));
			FurnishedRoot("CellMenuHandler", prefab => CellMenuPrefabs(prefab.GetComponent<CellMenuHandler>()), typeof(CellMenuHandler));
			FurnishedRoot("UI_Importer", FurnishImporter, typeof(UI_Importer));
		}

		/// <summary>
		/// A scene root whose prefab is furnished once, when it is made.
		/// </summary>
		private static GameObject FurnishedRoot(string name, Action<GameObject> furnish, params Type[] components)
		{
			if (!_roots.ContainsKey(name))
			{
				var prefab = _roots[name] = PlaceholderPrefab.Create(name, components);
				furnish(prefab);
			}
			return Root(name);
		}

		/// <summary>
		/// The cell-content and station side panels, and the panels they import, each with its
		/// view and presenter.
		/// </summary>
		private static void FurnishImporter(GameObject prefab)
		{
			var importer = prefab.GetComponent<UI_Importer>();
			importer.CellContentPanelPrefab = Panel(typeof(CellContentPanel));
			var content = importer.CellContentPanelPrefab.GetComponent<CellContentPanel>();
			content.ActiveStationPanelPrefab = Panel(typeof(ActiveStationPanel));
			content.ActiveStationPanelPrefab.GetComponent<ActiveStationPanel>().UpgradeButton.gameObject.AddComponent<HoverTooltip>();
			content.ActiveOutpostPanelPrefab = Panel(typeof(ActiveOutpostPanel));
			content.ResourcesStationPrefab = Panel(typeof(StationResourceProductionPanel));
			content.SubPanelButtonsPrefab = Panel(typeof(CellButtonPanel));
			content.FleetSelectionPanelPrefab = Panel(typeof(FleetSelectionPanel));
			var selection = content.FleetSelectionPanelPrefab.GetComponent<FleetSelectionPanel>();
			UnityEngine.Object.DestroyImmediate(selection.OperationsPanel.gameObject);
			selection.OperationsPanel = UnityEngine.Object.Instantiate(Panel(typeof(FleetOperationPanel)), selection.transform).GetComponent<FleetOperationPanelPresenter>();
			selection.OperationsPanel.View.OperationPrefab = PlaceholderPrefab.Create("FleetOperationItem", typeof(RectTransform), typeof(FleetOperationItem));
			content.GarrisonPanelPrefab = Panel(typeof(GarrisonPanel));
			content.VisitingFleetsPanelPrefab = Panel(typeof(VisitingFleetsPanel));
			content.VisitingFleetsPanelPrefab.GetComponent<VisitingFleetsPanel>().VisitingFleetPrefab = Row("VisitingFleet", typeof(FleetItem));
			content.StationInfoPanelPrefab = Panel(typeof(StationInfoPanel));
			content.StationCardsPanelPrefab = Panel(typeof(StationCardsPanel));
			content.StationOrdersPanelPrefab = Panel(typeof(StationSettingsPanel));

			// The sub-panel buttons: a template button with its label, and the sub-panels offered
			// for each kind of cell.
			var buttons = content.SubPanelButtonsPrefab.GetComponent<CellButtonPanel>();
			var label = new GameObject("Label", typeof(RectTransform));
			label.transform.SetParent(buttons.ButtonTemplate.transform, false);
			label.AddComponent<TextMeshProUGUI>();
			buttons.ButtonTemplate.AddComponent<Button>();
			buttons.ContentReferences = new[]
			{
				new CellContentSubPanels { Type = CellContentType.Station, Panels = new[] { SubPanelType.Fleets, SubPanelType.Hangar, SubPanelType.Visitors, SubPanelType.StationDetails, SubPanelType.Cards, SubPanelType.Orders } },
				new CellContentSubPanels { Type = CellContentType.Outpost, Panels = new[] { SubPanelType.Fleets, SubPanelType.Visitors } },
				new CellContentSubPanels { Type = CellContentType.NoStructure, Panels = new[] { SubPanelType.Fleets } },
			};

			importer.StationSidePanelPrefab = Furnish(PlaceholderPrefab.Create("StationSidePanel", typeof(StationSidePanel), typeof(StationSidePanelPresenter)));
			var side = importer.StationSidePanelPrefab.GetComponent<StationSidePanel>();
			side.ShipQueuePrefab = Panel(typeof(ShipQueuePanel));
			side.BuildingQueuePrefab = Panel(typeof(BuildingQueuePanel));
		}

		/// <summary>
		/// The prefab and the prefab assets its "…Prefab" fields hold (rows it instantiates).
		/// </summary>
		private static IEnumerable<GameObject> WithPrefabs(GameObject prefab)
		{
			var fields = prefab.GetComponentsInChildren<MonoBehaviour>(true)
				.SelectMany(component => component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)
					.Where(field => field.Name.EndsWith("Prefab"))
					.Select(field => field.GetValue(component) as GameObject ?? (field.GetValue(component) as Component)?.gameObject));
			return new[] { prefab }.Concat(fields.Where(field => field != null));
		}
	}
}
