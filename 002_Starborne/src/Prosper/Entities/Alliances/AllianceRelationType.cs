/*
 * Relations between alliances, numbered 0 to 4 and followed by aliases.
 */
namespace Prosper.Entities.Alliances
{
	public enum AllianceRelationType
	{
		Neutral = 0,
		Confederacy = 1,
		NonAggressionPact = 2,
		AtWar = 3,
		Alliance = 4,
		Confederation = Confederacy,
		War = AtWar,
		Rival = AtWar,
		Ally = Alliance,
		DefaultRelations = Neutral,
		/// <summary>
		/// Set explicitly because, after DefaultRelations (0), the next implicit value would be 1,
		/// which is Confederacy's value.
		/// </summary>
		Unavailable = 5,
		Hidden = 6,
		DeclaredRelations = 7,
		WarTarget = 8
	}
}
