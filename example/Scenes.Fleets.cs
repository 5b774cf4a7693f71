// The engine's part for the fleet and station panels: what their prefabs carry that the editor
// would have set (list styles with their columns, row prefabs, the planner and the card dialog's
// slots).
using System;
using System.Linq;
using Assets.Code.Components.Interface.Controls.ListView;
using Assets.Code.Components.Interface.ScriptableObjects;
using Assets.Code.Components.Interface.Windows.StationManagement;
using Assets.Code.Components.UI.Movements;
using Assets.UI_Resources.UI_Scripts.Panels;
using Assets.UI_Resources.UI_Scripts.Panels.FleetManagement;
using Assets.UI_Resources.UI_Scripts.Panels.GameEvent_Window;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels.StationPlanner;
using Assets.UI_Resources.UI_Scripts;
using Assets.UI_Resources.UI_Scripts.Controls;
using TMPro;
using Starborne.Commons.Events;
using Starborne.GameRules.Structures;
using Starborne.Shared.Commons.Attributes.Cards.Slots;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	public static partial class Scenes
	{
		/// <summary>
		/// The building type ids the planner's layout places (the rules' buildings).
		/// </summary>
		private const int PlannerBuildings = 8;

		/// <summary>
		/// The image handler's blank sprite for each operation (no art), and the artwork numbers
		/// of each building type.
		/// </summary>
		private static void FurnishImages(UIImageHandler images)
		{
			var blank = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
			images.OperationSprites = Enum.GetValues(typeof(MovementType)).Cast<MovementType>().Distinct().Select(type => new OperationSprite { Type = type, Sprite = blank }).ToArray();
			images.BuildingTypes = Enumerable.Range(1, PlannerBuildings).Select(id => new BuildingTypeSprites { TypeId = id, SpriteBuildingId = id, SpriteBluePrintId = id }).ToArray();
		}

		/// <summary>
		/// The fleet and station panels' list styles and row prefabs, the freight panel's tabs, the
		/// construction panel's planner, the event panel's reward and fleet rows, and the card dialog's page
		/// size and card slots.
		/// </summary>
		private static void FurnishFleets(GameObject prefab)
		{
			var fleets = prefab.GetComponent<FleetManagementPanel>();
			if (fleets)
			{
				fleets.ListView.StylingScheme = ListStyle(typeof(FleetListViewItem), ColumnCode.Unfold, ColumnCode.Name, ColumnCode.Type, ColumnCode.Size, ColumnCode.Experience,
					ColumnCode.Location, ColumnCode.Supplier, ColumnCode.ETA, ColumnCode.Upkeep, ColumnCode.Cards);
				fleets.FleetSummaryItemPrefab = Row("FM_FleetSummaryItem", typeof(FM_FleetSummaryItem));
			}
			var stations = prefab.GetComponent<StationManagementPanel>();
			if (stations)
			{
				stations.ListView.StylingScheme = ListStyle(typeof(StationListViewItem), ColumnCode.Unfold, ColumnCode.Name, ColumnCode.Influence, ColumnCode.Slots, ColumnCode.BuildingQueueETA,
					ColumnCode.ShipQueueETA, ColumnCode.Metal, ColumnCode.Gas, ColumnCode.Crystal, ColumnCode.Labor, ColumnCode.Cards);
			}
			var movements = prefab.GetComponent<MovementListWindow>();
			if (movements)
			{
				movements.MovementItemPrefab = Row("MovementListItem", typeof(MovementListItem));
			}
			var freight = prefab.GetComponent<FreightManagementPanel>();
			if (freight)
			{
				// Two tabs, transfer and exchange, each with its toggle; three labels under each
				// slider (least, chosen, most); number inputs and dropdown lists as the editor makes
				// them.
				freight.Subpanels = new[] { Part(prefab, "Transfer"), Part(prefab, "Exchange") };
				freight.SubpanelToggles = new[] { Part(prefab, "Transfer Toggle", typeof(Toggle)).GetComponent<Toggle>(), Part(prefab, "Exchange Toggle", typeof(Toggle)).GetComponent<Toggle>() };
				freight.MetalTransferLabels = Labels(prefab, "Metal");
				freight.GasTransferLabels = Labels(prefab, "Gas");
				freight.CrystalTransferLabels = Labels(prefab, "Crystal");
				freight.ExchangeSliderLabels = Labels(prefab, "Exchange");
				foreach (var input in new[] { freight.MetalInput, freight.GasInput, freight.CrystalInput })
				{
					input.gameObject.AddComponent<TMP_InputNumberRestriction>();
				}
				foreach (var dropdown in new[] { freight.DropdownFrom, freight.DropdownTo, freight.ExchangeFromDropdown, freight.SellDropdown, freight.BuyDropdown })
				{
					Part(dropdown.gameObject, "Template", typeof(ScrollRect));
				}
			}
			var construction = prefab.GetComponent<ConstructionPanel>();
			if (construction)
			{
				construction.PlannerPrefab = Planner();
			}
			foreach (var queue in prefab.GetComponentsInChildren<QueuePanel>(true))
			{
				queue.QueueItemPrefab = queue is ShipQueuePanel ? Row("ShipQueueItem", typeof(ShipQueueItem)) : Row("BuildingQueueItem", typeof(BuildingQueueItem));
			}
			var gameEvent = prefab.GetComponent<GameEventPanel>();
			if (gameEvent)
			{
				gameEvent.RewardPrefab = Row("EventCacheReward", typeof(EventCacheReward));
				gameEvent.SelectedFleetPrefab = Row("EventWindowFleet", typeof(EventWindowFleet));
			}
			var cards = prefab.GetComponent<SelectCardDialog>();
			if (cards)
			{
				cards.CardsPerPage = 8;
				cards.CardSlotPrefab = Row("CardSelectionSlot", typeof(CardSelectionSlot));
				cards.CardSlotPrefab.GetComponent<CardSelectionSlot>().CardItemPrefab = CardItemPrefab();
			}
			var shipyard = prefab.GetComponent<ShipyardPanel>();
			if (shipyard)
			{
				shipyard.ProducableUnitPrefab = Row("ProducableUnitModule", typeof(ProducableUnitModule));
			}
		}

		/// <summary>
		/// The construction panel's station planner: its building queue panel, and its layout with
		/// a node locator for each building type id of the rules and for each station module slot,
		/// and its module node; the layout locks no level tiers.
		/// </summary>
		private static GameObject Planner()
		{
			var prefab = Row("StationPlanner", typeof(StationPlanner));
			var planner = prefab.GetComponent<StationPlanner>();
			planner.BuildingQueuePrefab = Panel(typeof(BuildingQueuePanel));
			planner.InfluenceProgressBar = Child(prefab, Row("InfluenceBar", typeof(InfluenceBarPresenter))).GetComponent<InfluenceBarPresenter>();
			var layout = planner.Layout;
			layout.PlannerBuildingNodePrefab = Child(layout.gameObject, BuildingNode()).GetComponent<PlannerBuildingNode>();
			layout.StationLevelLockedContainer1 = layout.StationLevelLockedContainer2 = layout.StationLevelLockedContainer3 = new GameObject[0];
			layout.StationLevelLabels1 = layout.StationLevelLabels2 = layout.StationLevelLabels3 = new TextMeshProUGUI[0];
			for (var id = 1; id <= PlannerBuildings; id++)
			{
				var locator = Part(layout.gameObject, "Building " + id, typeof(PlannerNodeBuildingLocator)).GetComponent<PlannerNodeBuildingLocator>();
				locator.BuildingId = id;
				locator.Id = "b" + id;
				layout.PlannerNodeLocators.Add(locator);
			}
			layout.PlannerModuleNodePrefab = Row("PlannerModuleNode", typeof(PlannerModuleNode)).GetComponent<PlannerModuleNode>();
			foreach (var slot in Enum.GetValues(typeof(CardSlotIndex)).Cast<CardSlotIndex>().Distinct().Where(slot => slot.ToString().StartsWith("StationModule")))
			{
				var locator = Part(layout.gameObject, slot.ToString(), typeof(PlannerNodeModuleLocator)).GetComponent<PlannerNodeModuleLocator>();
				locator.SlotIndex = slot;
				locator.Id = "m" + (int)slot;
				layout.PlannerNodeLocators.Add(locator);
			}
			return prefab;
		}

		/// <summary>
		/// A planner's building node: its status colours and a colour per role, one level label, a status image ready
		/// for upgrade, and its administrator image's colour setter.
		/// </summary>
		private static GameObject BuildingNode()
		{
			var prefab = Row("PlannerBuildingNode", typeof(PlannerBuildingNode));
			var node = prefab.GetComponent<PlannerBuildingNode>();
			node.LockedColor = ScriptableObject.CreateInstance<ColorSwatch>();
			node.AvailableColor = ScriptableObject.CreateInstance<ColorSwatch>();
			node.BuiltColor = ScriptableObject.CreateInstance<ColorSwatch>();
			node.DisabledColor = ScriptableObject.CreateInstance<ColorSwatch>();
			node.BranchColors = Enum.GetValues(typeof(BuildingRole)).Cast<BuildingRole>().Distinct().Select(role => ScriptableObject.CreateInstance<ColorSwatch>()).ToArray();
			node.LevelLabels = new[] { Part(prefab, "Level", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>() };
			node.StatusReadyForUpgradeImages = new[] { Part(prefab, "Ready For Upgrade", typeof(Image)).GetComponent<Image>() };
			node.AdministratorImage.gameObject.AddComponent<UI_ColorSetterSingle>();
			FurnishColorSetters(prefab);
			return prefab;
		}

		/// <summary>
		/// A prefab placed under another as its child.
		/// </summary>
		private static GameObject Child(GameObject parent, GameObject child)
		{
			child.transform.SetParent(parent.transform, false);
			return child;
		}

		private static TextMeshProUGUI[] Labels(GameObject prefab, string name)
		{
			return new[] { "Least", "Chosen", "Most" }.Select(label => Part(prefab, name + " " + label, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>()).ToArray();
		}
	}
}
