using System.Collections.Generic;
using MongoDB.Bson.Serialization.Attributes;
using Starborne.Achievements.Triggers;

namespace Starborne.Achievements
{
    /// <summary>
    /// A static achievement definition. Player progress is kept separately in PlayerAchievement,
    /// which copies these triggers.
    /// </summary>
    public class Achievement
    {
        /// <summary>
        /// The unique identifier for this achievement
        /// </summary>
        public short Id { get; set; }
        /// <summary>
        /// The name of this achievement, visible to players
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// The description of this achievement, visible to players
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// Determines the type of achievement this is
        /// </summary>
        public AchievementCategory Category { get; set; }
        /// <summary>
        /// The reward for completing this achievement
        /// </summary>
        public AchievementReward Reward { get; set; }
        /// <summary>
        /// The trigger(s) to determine when this achievement is complete
        /// </summary>
        public List<AAchievementTrigger> Triggers { get; set; }
        /// <summary>
        /// A list of achievement IDs that are needed for this one to become unlocked
        /// </summary>
        public List<short> Requirements { get; set; }
        /// <summary>
        /// The EP required to unlock this achievement. Zero represents no requirement
        /// </summary>
        public int RequiredExpansionPoints { get; set; }
    }

}
