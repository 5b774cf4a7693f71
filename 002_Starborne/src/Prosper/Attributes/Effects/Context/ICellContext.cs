/*
 * An effect context that exposes a board Cell for effects to read.
 */
using Prosper.Board;

namespace Prosper.Attributes.Effects.Context
{
	public interface ICellContext : IContext
	{
		Cell Cell{ get; }
	}
}
