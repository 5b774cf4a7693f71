/*
 * Defines the kinds of movement and the outcome codes of a movement check. Outbound kinds count up
 * from 0 to 15, and Return sits on its own bit, 16. Each ReturnFrom member is Return ORed with its
 * outbound kind, while System, the values from 65 up and RepairFleet are set directly.
 * MovementValidity is a plain sequence whose codes run without gaps from 0 to 84.
 */
using System;
using Starborne.Commons.Events.Movers;

namespace Starborne.Commons.Events
{
	[Flags]
	public enum MovementType
	{
		/// <summary>
		/// Deployment is 0, so Enum.HasFlag(MovementType.Deployment) is true for every value.
		/// </summary>
		Deployment,
		Assault,
		Raid,
		Recon,
		Unknown,
		BuildOutpost,
		BuildStation,
		UpgradeOutpost,
		Scan,
		Freight,
		Trade,
		CompleteEvent,
		Sabotage,
		TradeCanceled,
		ReturnWithCargo,
		CompleteStarMission,

		/// <summary>
		/// Return gets 16 only because exactly sixteen members come before it. Adding or removing
		/// one above moves it off a single bit and changes every ReturnFrom value.
		/// </summary>
		Return,
		/// <summary>
		/// Outbound values fit in the low four bits, so Return | T equals 16 + T. For example,
		/// ReturnFromScan is 16 | 8 = 24, and clearing the Return bit gives back Scan.
		/// ReturnFromMission is 16 | 15 = 31.
		/// </summary>
		ReturnFromAttack           = Return | Assault,
		ReturnFromRaid             = Return | Raid,
		ReturnFromRecon            = Return | Recon,
		ReturnFromMission          = Return | CompleteStarMission,
		ReturnFromBuildOutpost     = Return | BuildOutpost,
		ReturnFromBuildStation     = Return | BuildStation,
		ReturnFromUpgradeOutpost   = Return | UpgradeOutpost,
		ReturnFromScan             = Return | Scan,
		ReturnFromFreight          = Return | Freight,
		ReturnFromTrade            = Return | Trade,
		ReturnFromEvent            = Return | CompleteEvent,
		ReturnFromSpy              = Return | Sabotage,
		/// <summary>
		/// A flag bit of its own above Return, so System | T matches no other member.
		/// </summary>
		System                     = Return << 1,
		/// <summary>
		/// Explore through ReturnFromSupply are fixed at 65–80, with 77 unused. Of these, 80 alone
		/// has the Return bit set, so a test for the Return flag also matches ReturnFromSupply.
		/// </summary>
		Explore = 65,
		FromAttackedOutpost = 67,
		FromConflict = 68,
		FromCounterAssault = 69,
		FromOutpostAssistance = 70,
		FromSiege = 71,
		FromSpawn = 72,
		FromVictory = 73,
		Move = 74,
		MoveDeployment = 75,
		NoOp = 76,
		Stargate = 78,
		Supply = 79,
		ReturnFromSupply = 80,
		/// <summary>
		/// RepairFleet uses bit 128 alone.
		/// </summary>
		RepairFleet = 128,
		/// <summary>
		/// The name callers give Return; declared last, ToString still gives Return.
		/// </summary>
		ReturnToBase = Return
	}

	/// <summary>
	/// Codes from Valid (0) through CannotSabotageOwnOutpost (77) take implicit values. A member
	/// inserted among them would shift every later code, and the last one would collide with
	/// AlreadyEmbarked's explicit 78.
	/// </summary>
	public enum MovementValidity
	{
		Valid,
		Invalid,
		NoUnits,
		UnitDoesNotBelongToYou,
		InvalidAmountOfSpecificGarrisonType,
		SpecifiedFleetNotFound,
		SpecifiedFleetNotFoundAtDepartureLocation,
		SpecifiedFleetIsEmpty,
		UnknownDepartureLocation,
		UnknownDestination,
		DestinationIsEmpty,
		DestinationIsTheSameAsDepartureLocation,
		GarrisonNotAllowedInAttacks,
		GarrisonNotAllowedInReinforcements,
		CannotAttackFromThisLocation,
		CannotPerformRaidFromThisLocation,
		FleetsCannotBeRedeployedBeforeReturningBackToBase,
		FleetsMustBelongToSamePlayer,
		YouCannotAttackYourOwnStation,
		YouCannotAttackYourOwnOutpost,
		YouCannotRaidYourOwnStation,
		YouCannotRaidYourOwnOutpost,
		DestinationHasNoStation,
		DestinationHasNoOutpost,
		DestinationHasNoMission,
		NotEnoughStarPointsToConstructStation,
		NotEnoughStarPointsToConstructOutpost,
		IndustrialFleetIsRequiredToConstructStation,
		IndustrialFleetIsRequiredToConstructOutpost,
		ClaimOfDestinationIsTooLowToConstructOutpost,
		MustDepartFromStationToConstructOutpost,
		MustDepartFromStationToConstructStation,
		InsufficientResources,
		IndustrialFleetIsRequiredToCompleteConstruction,
		InsufficientCargoCapacity,
		DestinationIncompatible,
		MustDepartFromOwnedStation,
		InsufficientStarPointsToCompleteConstruction,
		DestinationNotOwnedByPlayer,
		DestinationOutsideStationsSphereOfInfluence,
		CanNotRecycleOutpostAboveFirstLevel,
		CannotUpgradeOutpostPastMaxLevel,
		CannotDowngradePastLevelZero,
		IndustrialFleetIsRequiredToUpgradeOutpost,
		OutpostIsOperational,
		OutpostIsDisabled,
		OutpostDoesNotRequireRepairs,
		OnlyExplorationFleetsCanPerformScans,
		OutpostIsUnique,
		OutpostTypeCountPerStationReached,
		NotEnoughFreightersAvailable,
		SelectedUnitsDoNotMeetMissionRequirements,
		OnlyReconFleetsCanPerformRecon,
		GarrisonsNotAllowedInRaids,
		CannotRaidFromThisLocation,
		CannotRaidOutposts,
		CanNotRecycleOccupiedOutpost,
		MustTradeFromAnOwnedTradePost,
		DestinationIsNotATradePost,
		CannotTradeWithOwnTradePost,
		OutpostNotVisibleToPlayer,
		NoTradeMissionAvailable,
		TradeFleetIsAlreadyInbound,
		TargetIsProtectedByESAProtection,
		ThereIsNoEventAtTheDesignatedLocation,
		EventMustBeActiveToBeAbleToCompleteIt,
		EventRequirementsAreNotFulfilled,
		CannotConstructOnAnActiveEvent,
		CannotSpyOnOwnStructure,
		DestinationHasNoStructure,
		InsufficientMaterials,
		AnUpgradeIsAlreadyInbound,
		CannotDeployFromForeignToForeignStructures,
		DockingIsRestricted,
		CannotAttackOtherPlayersWhileESAProtected,
		EventIsAlreadyBeingCompleted,
		ScoutsRequiredToPerformOperation,
		CannotSabotageOwnOutpost,
		/// <summary>
		/// Ok, Success and VALID all equal Valid (0); EVENT_ALREADY_BEING_COMPLETED equals
		/// EventIsAlreadyBeingCompleted (75).
		/// </summary>
		Ok = Valid,
		Success = Valid,
		VALID = Valid,
		EVENT_ALREADY_BEING_COMPLETED = EventIsAlreadyBeingCompleted,
		AlreadyEmbarked = 78,
		MaxLevelReached = 79,
		NeedsVerification = 80,
		NoMovementRequired = 81,
		OutpostAlreadyBeingUpgraded = 82,
		OutpostGrowthNotStopped = 83,
		ReconRequired = 84
	}
}
