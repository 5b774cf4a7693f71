namespace Prosper.Entities.Alliances
{
	public enum AllianceRelationType
	{
		Neutral = 0,
		Confederacy = 1,
		NonAggressionPact = 2,
		AtWar = 3,
		Alliance = 4
	}
}
