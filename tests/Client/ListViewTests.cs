using System;
using System.Linq;
using Assets.Code.Components.Interface.Controls.ListView;
using Assets.Code.Components.Interface.Windows.StationManagement;
using Assets.UI_Resources.UI_Scripts;
using Assets.UI_Resources.UI_Scripts.Panels;
using Assets.UI_Resources.UI_Scripts.Panels.Inventory;
using Assets.UI_Resources.UI_Scripts.Panels.Inventory.SubPanels.CachePanel;
using GameServerStandIn;
using Prosper;
using Starborne.Commons.Entities.Caches;
using UnityEngine.EventSystems;
using Xunit;
using static Tests.Client.ProgramFixture;

namespace Tests.Client
{
	/// <summary>
	/// The lists of the game scene's panels as the start program runs them: the station list
	/// sorted by a click on a column's header, and the inventory's caches kept by its filters.
	/// </summary>
	[Collection("Engine")]
	public class ListViewTests
	{
		private static ProgramFixture Playing(World world)
		{
			world.ServerId = Guid.NewGuid();
			return Joined(world, "vega@example.com", "secret-1", "Vega");
		}

		private static UI_ButtonHelper Buttons
		{
			get { return UnityEngine.Object.FindObjectOfType<UI_ButtonHelper>(); }
		}

		/// <summary>
		/// The station list's Name header: the first click sorts the rows descending, the next
		/// one ascending.
		/// </summary>
		[Fact]
		public void TheStationListIsSortedByTheClickedColumn()
		{
			var world = new World();
			world.AddStation(new HexIndex(3, 0), "Beta", DynamicResource.None);
			world.AddStation(new HexIndex(0, 3), "Alpha", DynamicResource.None);
			using (Playing(world))
			{
				Buttons.ToggleStationManagementPanel();
				var list = Shown<StationManagementPanel>().ListView;
				Func<string[]> rows = () => list.Items.Select(row => row.Station.Name).ToArray();
				var header = list.ColumnGroup.GetComponentsInChildren<ListViewColumn>().Single(column => column.ColumnText.text == "Name");
				header.TriggerClicked();
				var descending = rows();
				header.TriggerClicked();

				Assert.Equal(new[] { "Vega's Capital", "Beta", "Alpha" }, descending);
				Assert.Equal(new[] { "Alpha", "Beta", "Vega's Capital" }, rows());
			}
		}

		/// <summary>
		/// The caches tab lists every cache until a filter is on: the Gold toggle keeps the gold
		/// ones, and text typed in the search field those of them whose type or rarity holds it.
		/// </summary>
		[Fact]
		public void CacheFiltersKeepWhatTheSwitchedOnToggleAndTheTextAllow()
		{
			var world = new World();
			world.ReceiveCache(new RandomCache(CacheType.Relic, CacheRarity.Gold, new int[0]));
			world.ReceiveCache(new RandomCache(CacheType.Resource, CacheRarity.Gold, new int[0]));
			world.ReceiveCache(new RandomCache(CacheType.Relic, CacheRarity.Silver, new int[0]));
			using (Playing(world))
			{
				Buttons.ToggleInventoryPanel();
				var inventory = Shown<InventoryPanel>();
				var caches = inventory.CacheInventoryPanel.GetComponent<CacheInventoryPanel>();
				ClickTab(inventory, inventory.CacheNavigationItem);
				Func<int> listed = () => caches.SlotContainer.GetComponentsInChildren<CacheItem>().Length;
				Frames(() => listed() == 3);
				var gold = inventory.FilterControl.FilterContainer.GetComponentsInChildren<IntegerToggle>().Single(toggle => toggle.Label.text == "Gold");
				gold.Toggle.OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left });
				Frames(() => listed() == 2);
				inventory.FilterControl.SearchField.text = "relic";
				Frames(() => listed() == 1);

				Assert.Equal("Gold Relic", caches.SlotContainer.GetComponentInChildren<CacheItem>().CacheText.text);
			}
		}
	}
}
