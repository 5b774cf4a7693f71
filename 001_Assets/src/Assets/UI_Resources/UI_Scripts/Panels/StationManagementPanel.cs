/*
 * Holds the station management panel and a presenter that fills it. The presenter finds the empire
 * ruled by the local player, passes its stations in order to the list view, and writes totals for
 * stations, claimed hexes, outposts, XP and trade link levels.
 */
using System;
using System.Linq;
using Assets.Code.Components.Interface;
using Assets.Code.Components.Interface.Windows.StationManagement;
using Prosper;
using Prosper.ClientModel;
using Prosper.Commons.Managers;
using Prosper.Entities.Stations;
using Starborne.Client.Handlers;
using TMPro;
using UnityEngine;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
	[RequireComponent(typeof(PanelHeader))]
	public class StationManagementPanel : ViewElementFade
	{
		[Header("Station Management Panel")]
		public StationListView ListView;

		[Header("Summary")]
		public TextMeshProUGUI TotalStations;
		public TextMeshProUGUI TotalAreaClaim;
		public TextMeshProUGUI TotalOutposts;
		public TextMeshProUGUI TotalInfluence;
		public TextMeshProUGUI TotalTradeLinkLevels;

		public override void Init(AViewElement parent = null)
		{
			base.Init(parent);
			PanelHeader.SetupHeader("Station Management");
		}
	}

	public class StationManagementPresenter : MonoBehaviour
	{
		private StationManagementPanel _view;

		/// <summary>
		/// Gets the panel from the same GameObject on first use and caches it, so the presenter
		/// must sit next to a StationManagementPanel.
		/// </summary>
		public StationManagementPanel View { get { return _view ?? (_view = GetComponent<StationManagementPanel>()); } }

		public void Setup()
		{
			var empire = EmpireManager.RuledBy(Player.Me);
			// When the local player rules no empire, the method returns and leaves both the list
			// and the summary as they were.
			if (empire == null) return;

			var stations = StationHandler.Instance.GetRuledByInOrder(empire.Id);
			View.ListView.Initialize(stations);

			UpdateSummary(empire);
		}

		private void UpdateSummary(Prosper.Entities.Empires.Empire empire)
		{
			View.TotalStations.text = $"Total Number of Stations: {empire.Stations.Count()}";
			View.TotalAreaClaim.text = $"Total Area Claim: {ClaimManager.HexesControlledBy(empire).Count()}";
			// Adds up the outposts of all the empire's stations; for example, three stations with
			// 2, 0 and 1 outposts give 3.
			View.TotalOutposts.text = $"Total Number of Outposts: {empire.Stations.Sum(s => s.Outposts.Count())}";
			// The influence label shows the empire's XP, floored.
			View.TotalInfluence.text = $"Total XP: {Math.Floor(empire.XP)}";
			// Sums Level over every link held by TradeHandler.Instance.Links.
			View.TotalTradeLinkLevels.text = $"Total Trade Link Level: {TradeHandler.Instance.Links.Values.Sum(tl => tl.Level)}";
		}
	}
}
