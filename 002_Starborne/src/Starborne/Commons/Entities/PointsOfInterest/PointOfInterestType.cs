/*
 * Point-of-interest kinds 0–4 with alias names. Battle, Heritage and War are set explicitly to 5–7
 * so they follow RecentActivity.
 */
namespace Starborne.Commons.Entities.PointsOfInterest
{
	public enum PointOfInterestType
	{
		DestroyedStructure,
		TopBattle,
		TopRecentBattle,
		TopPlayer,
		RecentActivity,
		RecentDestroyedStations = DestroyedStructure,
		DestroyedStation = DestroyedStructure,
		MostDevastatingBattles = TopBattle,
		MostDevastatedBattles = TopRecentBattle,
		PlayerRankings = TopPlayer,
		Rankings = TopPlayer,
		MostRecentActivity = RecentActivity,
		Battle = 5,
		Heritage = 6,
		War = 7
	}
}
