namespace Starborne.Commons.Networking
{
	/// <summary>
	/// Byte-backed with implicit values, so the order of members is the protocol; inserting one
	/// shifts every later code.
	/// </summary>
	public enum ParameterCode : byte
	{
		RoundTripTime,
		RulesetHeader,

		Integer,
		String,
		Boolean,
		Array,

		Player,
		PlayerId,
		PlayerIds,
		PlayerIdTarget,
		PlayerIdGlobal,
		PlayerDisplayName,
		PlayerDisplayPicture,
		PlayerAvatarImageId,
		PlayerProfile,
		PlayerIsAdmin,
		PlayerIsBot,
		PlayerRudeness,
		PlayerTimeLogged,
		PlayerJoinToken,
		PlayerPrefs,
		PlayerAllowedAvatars,

		Prestige,

		OperativeAmount,

		ZoneNumber,

		MessagesFilter,
		MessagesPage,
		MessagesPerPage,
		MessagesPaginated,
		MessageId,
		Message,
		MessageType,
		MessageTitle,
		MessageText,
		MessageHeader,
		MessageRecipientId,
		MessageRecipientNames,
		MessageSenderId,
		MessageSentGameTime,

		MessagesTotalCount,

		ProductionEventId,
		ProductionEventGameTime,
		FreightResources,

		NotificationId,

		PositionSource,
		PositionTarget,

		ConstructionRequest,
		UnitProductionRequest,

		CacheId,
		CacheCategory,
		Caches,

		Station,
		StationId,
		StationIdSecondary,
		StationName,
		StationLevel,

		StationSettings,
		StationUpdate,
		StationUpkeep,
		StationBuildings,

		StationResources,
		StationResourceCap,
		StationResourceProduction,

		StationIsExploding,

		BuildingTypeId,
		BuildingLevelsById,
		ConstructionType,
		ConstructionSlot,

		ExpansionPoints,
		Influence,
		InfluenceYield,

		Outposts,
		OutpostId,
		OutpostType,
		OutpostLevel,
		OutpostUpgradeType,
		OutpostState,

		ClaimProvider,
		ClaimProvidersRemoved,
		ClaimProvidersAdded,
		ClaimIsDropped,

		Formation,
		Fleets,
		FleetId,
		FleetName,
		FleetLevel,
		FleetExperience,
		UnitType,
		UnitAmount,
		UnitProductionSlot,
		AttackTactic,
		DefenseTactic,

		// Game Events //
		EventId,
		GameTime,

		// Alliances //
		Alliance,
		AllianceAvailability,
		AllianceName,
		AllianceInvitePacket,
		AllianceDecision,
		AllianceId,
		AllianceDescriptionIsFull,
		AllianceDescription,
		AllianceMotd,
		AllianceRankings,
		AllianceRelationType,
		AllianceInvitation,
		AllianceMember,
		RoleId,
		AllianceProfile,
		AllianceMemberInfo,
		AllianceRole,
		AlliancePermissions,

		RankingsPacket,
		RankingType,
		RankingCategory,
		TopBattles,
		DestroyedStations,

		Cards,
		CardHolderId,
		CardId,
		CardSlotIndex,

		Empire,
		EmpireId,
		EmpireCapitalChangeAllowed,

		UpdateBundle,

		Event,
		StartTime,
		LastUpdated,

		Probes,
		ProbeId,
		Vision,

		MovementEvent,
		Notification,
		Mission,
		MissionId,
		MissionHint,
		MissionHintId,
		FleetEvent,
		FleetEventId,
		StarMission,
		GameEventState,

		ServerTicks,
		ClientTicks,

		TradeLink,
		TradeLine,

		Page,
		ItemsPerPage,
		PagesTotal,

		WalletTransactionId,
		WalletTransactionToken,

		CommanderPackId,
		CommanderPack,

		EventCode,
		Parameters,

		AchievementUpdates,
		AchievementId,
		Speed,
		Version,

		WhatToGive,
		WhatToGet,
		AmountExchanged,
		TargetAllianceId
	}
}
