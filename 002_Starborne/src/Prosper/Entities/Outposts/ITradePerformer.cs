/*
 * A trade between an origin hex and a target hex, with settable Reward and Offering amounts.
 */
using Prosper.Board;

namespace Prosper.Entities.Outposts
{
	public interface ITradePerformer
	{
		HexIndex Origin { get; }
		HexIndex Target { get; }
		double Reward { get; set; }
		double Offering { get; set; }
	}
}
