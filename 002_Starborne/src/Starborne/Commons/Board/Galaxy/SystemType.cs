using Starborne.Commons;

namespace Starborne.Commons.Board.Galaxy
{
	/// <summary>
	/// Values run from 0 in declaration order.
	/// </summary>
	public enum SystemType { StartingSystem, LowYieldSystem, HighYieldSystem, Phenomenon }
}
