using Prosper;

namespace Starborne.Commons.Entities
{
    /// <summary>
    /// Application is used to wrap the data about a player applying to an alliance.
    /// </summary>
    public class AllianceApplication : AObject
    {
        /// <summary>
        /// The id of the player applying to an alliance.
        /// </summary>
        [MongoDB.Bson.Serialization.Attributes.BsonElement("p")]
        public short PlayerId { get; private set; }

        /// <summary>
        /// Only the applicant's id is stored, not the player object.
        /// </summary>
        public AllianceApplication(Player player)
        {
            PlayerId = player.Id;
        }
    }
}
