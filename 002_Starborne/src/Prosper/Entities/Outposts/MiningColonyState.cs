/*
 * Byte state of a mining colony: Searching (0) or VeinFound (1).
 */
namespace Prosper.Entities.Outposts
{
	public enum MiningColonyState : byte
	{
        Searching,
        VeinFound
    }
}
