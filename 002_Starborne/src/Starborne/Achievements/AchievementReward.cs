using System.Collections.Generic;
using MongoDB.Bson.Serialization.Attributes;
using Prosper;
using Starborne.Commons.GameRules;

namespace Starborne.Achievements
{
    /// <summary>
    /// The short BSON element names are the stored field names, so renaming them breaks reading
    /// existing documents.
    /// </summary>
    public class AchievementReward : AObject
    {
        /// <summary>
        /// Collection of card ids that will be rewarded. Provided to the player as a choice
        /// </summary>
        [BsonElement("c")]
        [BsonIgnoreIfNull]
        public List<int> Cards { get; set; }
        /// <summary>
        /// Collection of ships to be awarded
        /// </summary>
        [BsonElement("s")]
        [BsonIgnoreIfNull]
        public Dictionary<UnitType, short> Ships { get; set; }
        /// <summary>
        /// The influence value of this reward
        /// </summary>
        [BsonElement("sp")]
        public int Influence { get; set; }
        /// <summary>
        /// The prestige value of this reward
        /// </summary>
        [BsonElement("p")]
        public int Prestige { get; set; }
        /// <summary>
        /// The platinum value of this reward
        /// </summary>
        [BsonElement("pl")]
        public int Plat { get; set; }
        /// <summary>
        /// The resource stockpile value of this reward
        /// </summary>
        [BsonElement("r")]
        public Resources Resources { get; set; }

        public AchievementReward()
        {
            // Both are created empty so that a reward without ships or resources is never null.
            // Cards is left null and is omitted when saved.
            Ships = new Dictionary<UnitType, short>();
            Resources = new Resources();
        }
    }
}
