/*
 * Counts the local player's ships of one unit type in fleets, in station garrisons and still in
 * production, and writes them to Line with a tooltip sentence giving the same counts. Set gathers
 * fleets, empire stations and their current production requests, then sums each.
 */
using System.Collections.Generic;
using System.Linq;
using Prosper;
using Prosper.Entities.Stations;
using Prosper.Client.Localization;
using Prosper.Entities.Empires;
using Prosper.Localization;
using Starborne.Commons.ClientObjects.Requests;
using TMPro;
using UnityEngine;


namespace Assets.UI_Resources.UI_Scripts.Panels {
    public class FM_FleetSummaryItem : MonoBehaviour
    {
        public TextMeshProUGUI Line;
	    public void Set(UnitType type)
	    {
		    ShipClass sc = type.ShipClass();
		    List<global::Prosper.Fleet> fleets = FleetManager.OwnedBy(Player.Me).Where(f => f.Type == type).ToList();
		    Empire empire = EmpireManager.RuledBy(Player.Me);
		    List<Station> stations = empire.Stations.ToList();
		    // Only each station's current production request is taken; stations without one are
		    // skipped.
		    IEnumerable<UnitProductionRequest> pqs = stations.Where(s => s.Garrison.CurrentUnitProduction != null).Select(s => s.Garrison.CurrentUnitProduction);
		    int numFleetShips = fleets.Sum(f => f.Count);
		    int numFleets = fleets.Count;
		    int numStationShips = stations.Sum(s => s.Garrison.GetUnit(type).Count);
		    int numPqueueShips = pqs.Where(p => p.UnitType == type).Sum(p => p.AmountRemaining);

		    string fleetText = numFleetShips.ColorLarger(0);
		    string fleetsText = numFleets.ColorLarger(0);
		    string stationText = numStationShips.ColorLarger(0);
		    string pqText = numPqueueShips.ColorLarger(0);

		    // The plural suffixes use the raw counts, not the colored text: 0 or 1 gives no "s", 3
		    // gives "s".
		    string summaryText = string.Format("{0} {1}{5} are under the command of {2} {7}{6},\n{3} are stationed in a {8},\n{4} are in production", numFleetShips, sc.ClassName, numFleets, numStationShips, numPqueueShips, numFleetShips <= 1 ? string.Empty : "s", numFleets <= 1 ? string.Empty : "s", "global_officer".Loc(false), "global_garrison".Loc(false));
			// The visible line reads class name, fleet ships, fleet count in parentheses, garrison
			// ships, then ships in production.
			Line.text = $"<link=\"tooltip({summaryText})\">{sc.ClassName}: {fleetText} ({fleetsText}) / {stationText} / {pqText}</link>";
	    }
    }
}
