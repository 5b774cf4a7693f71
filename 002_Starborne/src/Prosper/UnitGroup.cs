/*
 * Unit groups numbered by position from 0 (Commander) to 3 (Industry).
 */
namespace Prosper
{
	public enum UnitGroup
	{
	    Commander,
		Combat,
		Recon,
		Industry
	}
}
