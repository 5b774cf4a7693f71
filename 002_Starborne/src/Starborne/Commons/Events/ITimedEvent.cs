/*
 * A settable duration in milliseconds plus start, elapsed and end ticks.
 */
namespace Starborne.Commons.Events
{
	public interface ITimedEvent
	{
		double TimeInMs     { get; set; }
		long   TicksStarted { get; set; }
		long   TicksElapsed { get; set; }
		long   TicksEnd     { get; set; }
	}
}
