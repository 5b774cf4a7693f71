/*
 * Byte codes for changes made to an outpost, from Upgrade (0) to UnBuild (6).
 */
namespace Prosper
{
	public enum OutpostUpgradeType : byte
	{
	    Upgrade,
		Downgrade,
		Recycle,
		Repair,
		Build,
		Demolish,
		UnBuild
	}
}
