/*
 * A moving group with a kind, current and destination hexes, speed, interference and a settable
 * owner id. Return and Cancel each yield a mover, and IsValid reports a movement outcome code.
 */
using Newtonsoft.Json;
using Prosper;
using Prosper.Board;

namespace Starborne.Commons.Events.Movers
{
	public interface IMover
	{
		MovementType Type              { get; }
		HexIndex Position              { get; }
		HexIndex Destination           { get; }
		double   Speed                 { get; }
		double   SignalInterference    { get; }
		short    OwnerId               { get; set; }

		void Start();
		void Complete();
		IMover Return();
		IMover Cancel();

		MovementValidity IsValid();
	}
}
