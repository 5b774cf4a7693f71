/*
 * Claim relation codes stored in a byte, from None (0) to Conflict (7).
 */
namespace Prosper.Commons.Entities.Claims
{
	public enum ClaimStatus : byte
	{
        None = 0,
        Me,
        Neutral,
        Confederacy,
        NAP,
        AtWar,
        Ally,
        Conflict
    }
}
