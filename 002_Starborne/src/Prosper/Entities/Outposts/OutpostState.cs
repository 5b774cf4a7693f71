/*
 * Outpost states numbered 0 to 3 with aliases, and Upgrading set to 4.
 */
namespace Prosper.Entities.Outposts
{
	public enum OutpostState
	{
		Unknown,
		Damaged,
		Inoperational,
		Operational,
		Disabled = Inoperational,
		Healthy = Operational,
		Upgrading = 4
	}
}
