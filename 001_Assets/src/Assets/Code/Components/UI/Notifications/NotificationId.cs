namespace Assets.Code.Components.UI.Notifications
{
	/// <summary>
	/// The notifications the client words from the localization file, one entry each.
	/// </summary>
	public enum NotificationId
	{
		RaidIncoming,
		AttackIncoming,
		Return,
		Attacking,
		Attacked,
		Raiding,
		Raided,
		BuildOutpost,
		UpgradeOutpost,
		Scanning,
		Scanned,
		Reconning,
		Reconned,
		Freight,
		ReturnFromRaid,
		ReturnFromScanByForeigners,
		UnitProductionStarted,
		UnitsDelivered,
		UnitProductionEnded,
		ConstructionStarted,
		ConstructionCompleted,
		ConstructionRushed,
		StationLevelUpdated
	}
}
