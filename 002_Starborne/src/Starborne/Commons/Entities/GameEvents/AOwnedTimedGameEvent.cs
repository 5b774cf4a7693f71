/*
 * A timed game event with an owning player id, persisted as ownerId. The Owner property looks the
 * player up on each read, and ToString builds a status line from the state, type, owner name and
 * position.
 */
using MongoDB.Bson.Serialization.Attributes;
using Prosper;
using Prosper.GameEvents;

namespace Starborne.Commons.Entities.GameEvents
{
    public abstract class AOwnedTimedGameEvent : ATimedGameEvent
    {
        protected AOwnedTimedGameEvent(int gameEventId, short playerId, int level) : base(gameEventId, level)
        {
            PlayerId = playerId;
        }

        [BsonElement("ownerId")]
        public short PlayerId { get; private set; }

        [BsonIgnore]
        public Player Owner { get { return PlayerManager.Number(PlayerId); } }
        
        public void SetOwner(Player player)
        {
            // Only the id is stored, and a null player throws NullReferenceException.
            PlayerId = player.Id;
        }

        public override string ToString()
        {
            GameEventState state = GetState();
            return string.Concat("STATUS: ", state.ToString(), " ", Type, " event. Owner: ", Owner != null ? Owner.Name : "NULL",", Position: ", Position);
        }
    }
}
