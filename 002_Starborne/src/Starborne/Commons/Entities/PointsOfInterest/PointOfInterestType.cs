namespace Starborne.Commons.Entities.PointsOfInterest
{
	/// <summary>
	/// Kinds of highlight marked on the map.
	/// </summary>
	public enum PointOfInterestType
	{
		DestroyedStructure,
		TopBattle,
		TopRecentBattle,
		TopPlayer,
		RecentActivity
	}
}
