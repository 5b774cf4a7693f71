/*
 * Resource kinds as bit flags, so one value can hold several of them: Ice | Gas is 1 + 4 = 5.
 */
using System;

namespace Prosper.Board
{
	[Flags]
	public enum ContentResourceType
	{
        None = 0,
        Ice = 1,
        Metals = 2,
        Gas = 4,
        Crystals = 8
	}
}
