using System.Collections.Generic;
using System.Linq;
using Assets.Code.Components.Interface.Controls.ListView;
using Assets.Code.Components.Interface.ScriptableObjects;
using Assets.UI_Resources.UI_Scripts.Filters;
using Prosper.Entities.Stations;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels;
using Starborne.Commons.Entities.Caches;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Client
{
	public class ListViewTests
	{
		private static Station NamedStation(string name)
		{
			var station = new Station();
			station.SetName(name);
			return station;
		}

		/// <summary>
		/// A player station list with one Name column: header, row and cell prefabs as the
		/// list style holds them.
		/// </summary>
		private static PlayerStationListView CreateStationList()
		{
			var cellPrefab = new GameObject("Cell", typeof(RectTransform));
			cellPrefab.AddComponent<LayoutElement>();
			new GameObject("Text", typeof(RectTransform)).AddComponent<TextMeshProUGUI>().transform.SetParent(cellPrefab.transform, false);

			var rowPrefab = new GameObject("Row", typeof(RectTransform));
			var row = rowPrefab.AddComponent<PlayerStationListViewItem>();
			row.CellContainer = (RectTransform) rowPrefab.transform;

			var columnPrefab = new GameObject("Column", typeof(RectTransform));
			var column = columnPrefab.AddComponent<ListViewColumn>();
			column.ColumnText = columnPrefab.AddComponent<TextMeshProUGUI>();
			column.LayoutElement = columnPrefab.AddComponent<LayoutElement>();

			var style = ScriptableObject.CreateInstance<Style_ListView>();
			style.ListViewItem = rowPrefab;
			style.ColumnCellPrefab = columnPrefab;
			style.Definitions.Add(new ColumnDefinition { ColumnCode = ColumnCode.Name, ColumnStringID = "Name", ColumnTooltip = "", RowCellPrefab = cellPrefab, Width = 100 });

			var list = new GameObject("List", typeof(RectTransform)).AddComponent<PlayerStationListView>();
			list.StylingScheme = style;
			list.ColumnGroup = (RectTransform) new GameObject("Columns", typeof(RectTransform)).transform;
			list.ListGroup = (RectTransform) new GameObject("Rows", typeof(RectTransform)).transform;
			return list;
		}

		private static IEnumerable<string> RowNames(ListView list)
		{
			return list.ListGroup.Cast<Transform>().Select(row => row.GetComponent<PlayerStationListViewItem>().Station.Name);
		}

		[Fact]
		public void StationListIsFilledInGivenOrderAndSortedByTheClickedColumn()
		{
			var list = CreateStationList();

			list.Initialize(new[] { NamedStation("Beta"), NamedStation("Alpha"), NamedStation("Gamma") });
			Assert.Equal(new[] { "Beta", "Alpha", "Gamma" }, RowNames(list));

			// The first click on a header sorts descending, the next one ascending.
			var nameHeader = list.ColumnGroup.GetChild(0).GetComponent<ListViewColumn>();
			nameHeader.TriggerClicked();
			Assert.Equal(new[] { "Gamma", "Beta", "Alpha" }, RowNames(list));
			nameHeader.TriggerClicked();
			Assert.Equal(new[] { "Alpha", "Beta", "Gamma" }, RowNames(list));
			Assert.Equal(3, list.Items.Count);
		}

		/// <summary>
		/// Cache filters with multi-selection groups, as the filter panel's prefabs set them up.
		/// </summary>
		private static CacheInventoryFilters CreateCacheFilters()
		{
			var groupPrefab = new GameObject("Group", typeof(RectTransform));
			var group = groupPrefab.AddComponent<FilterGroup>();
			group.Label = groupPrefab.AddComponent<TextMeshProUGUI>();
			group.ToggleGroup = groupPrefab.AddComponent<ToggleGroupCustom>();
			group.ToggleGroup.allowMultipleSelection = true;
			group.ToggleGroup.allowSwitchOff = true;

			var togglePrefab = new GameObject("Toggle", typeof(RectTransform));
			var toggle = togglePrefab.AddComponent<IntegerToggle>();
			toggle.Label = togglePrefab.AddComponent<TextMeshProUGUI>();
			toggle.Toggle = togglePrefab.AddComponent<ToggleCustom>();

			var filters = new GameObject("Filters", typeof(RectTransform)).AddComponent<CacheInventoryFilters>();
			filters.SetupFilters(groupPrefab, togglePrefab, _ => { });
			return filters;
		}

		private static void SwitchOn(CacheInventoryFilters filters, string label)
		{
			filters.GetComponentsInChildren<IntegerToggle>().Single(t => t.Label.text == label).IsOn = true;
		}

		[Fact]
		public void CacheFiltersKeepWhatTheSwitchedOnTogglesAndTheTextAllow()
		{
			var filters = CreateCacheFilters();
			var caches = new object[]
			{
				new RandomCache(CacheType.Relic, CacheRarity.Gold, new int[0]),
				new RandomCache(CacheType.Resource, CacheRarity.Gold, new int[0]),
				new RandomCache(CacheType.Relic, CacheRarity.Silver, new int[0]),
				new RandomCache(CacheType.Relic, CacheRarity.Steel, new int[0])
			};

			// No toggle on: nothing is filtered out.
			Assert.Equal(4, filters.Filter("", caches).Count());

			SwitchOn(filters, "Gold");
			SwitchOn(filters, "Silver");
			Assert.Equal(3, filters.Filter("", caches).Count());
			Assert.Equal(2, filters.Filter("relic", caches).Count());

			filters.ResetEverything();
			Assert.Equal(4, filters.Filter("", caches).Count());
		}
	}
}
