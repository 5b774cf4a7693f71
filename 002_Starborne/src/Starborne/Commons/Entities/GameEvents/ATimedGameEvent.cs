/*
 * Game event base that sets the event id and starts Position at HexIndex.Unknown. The
 * parameterless constructor uses -1 for both id and level.
 */
using Prosper;
using Prosper.GameEvents;

namespace Starborne.Commons.Entities.GameEvents
{
    public abstract class ATimedGameEvent : GameEvent
    {
        protected ATimedGameEvent() : this(-1, -1) { }

        protected ATimedGameEvent(int gameEventId, int level) : base(level)
        {
            GameEventID = gameEventId;
            Position = HexIndex.Unknown;
        }
    }
}
