/*
 * Member ranks stored as a short and spaced from 100 (Member) to 1000 (Leader), so comparing the
 * numbers orders Member below Recruiter, CoLeader and Leader.
 */
namespace Prosper.Entities.Alliances
{
	public enum AllianceMemberType : short
	{
		Member = 100,
		Recruiter = 500,
		CoLeader = 900,
		Leader = 1000
    }
}
