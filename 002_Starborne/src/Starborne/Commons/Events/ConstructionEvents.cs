/*
 * Defines the direction of a construction, where Build and UPGRADE_LEVEL both mean Upgrade (0).
 * Also lists the outcome codes of a construction legality check, with Valid at 0.
 */
namespace Starborne.Commons.Events
{
	public enum ConstructionType : byte
	{
		Upgrade = 0,
		Downgrade,
		Build = Upgrade,
		UPGRADE_LEVEL = Upgrade
	}

	public enum ConstructionValidity
	{
		Valid,
		InvalidTypeId,
		ConstructionQueueIsFull,
		BuildingIsBeingDowngraded,
		BuildingIsOrWillBeMaxLevel,
		BuildingCannotBeDowngradedFurther,
		BuildingIsBeingUpgraded,
		BuildingAlreadyExistsOnAnotherStation,
		BuildingIsAlreadyBeingConstructedOnAnotherStation,
		CardRequirementsNotMet, 
		BuildingIsRequiredForAnotherBuilding, 
		NotEnoughAdministrators
	}
}
