/*
 * Common base that adds nothing to ABuildingAction and is shared by the upgrade and downgrade
 * actions.
 */
namespace Starborne.Achievements.Actions {
	public abstract class AConstructionComplete : ABuildingAction {}
}
