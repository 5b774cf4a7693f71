namespace Prosper.Entities.Outposts
{
	public enum OutpostState
	{
		Unknown,
		Damaged,
		Inoperational,
		Operational
	}
}
