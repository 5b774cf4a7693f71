/*
 * Gives the current time and the time at a given tick.
 */
using System;

namespace Starborne.Commons
{
    public interface ITimeProvider
    {
		DateTime GetCurrentTime();
		DateTime GetTimeAtTick(long tick);
    }
}
