/*
 * Pairs the text of a requirement with whether that requirement is fulfilled.
 */
namespace Prosper.GameEvents {
	public struct GameEventRequirement
    {
	  public string RequirementString;
	  public bool IsFulfilled;
    }
}
