/*
 * Counts star missions whose Difficulty equals the configured Level, one per matching
 * StarMissionCompleted context. Its description includes the level.
 */
using System;
using MongoDB.Bson.Serialization.Attributes;

namespace Starborne.Achievements.Triggers
{
    public class CompleteStarMissionOfLevel : ASingleTrigger
    {
        /// <summary>
        /// The level of the mission that we need to complete for this trigger 
        /// </summary>
        [BsonElement("L")]
        public int Level { get; set; }

        public CompleteStarMissionOfLevel() { }

        public CompleteStarMissionOfLevel(CompleteStarMissionOfLevel other) : base(other)
        {
            this.Level = other.Level;
        }

        /// <summary>
        /// Level is passed before needed, the same order as in CompleteMissionOfLevel.
        /// </summary>
        public CompleteStarMissionOfLevel(byte id, int level, int needed) : base(id, needed)
        {
            this.Level = level;
        }

        public override AAchievementTrigger GetCopy()
        {
            return new CompleteStarMissionOfLevel(this);
        }

        public override bool Trigger(object context, Players.Profile.PlayerProfile profile)
        {
            if (!Completed)
            {
                var context1 = context as Actions.StarMissionCompleted;

                // The null check runs first, so Difficulty is only read on a StarMissionCompleted
                // context. With Level 1, each difficulty 1 completion adds 1.
                if (context1 != null && (context1.Difficulty == this.Level))
                {
                    Progress += 1;
                    CheckIfCompleted();
                    return true;
                }
            }

            return false;
        }

        public override string ToString()
        {
            string amount = Needed > 1 ? Needed.ToString() : "a";
            string missionWord = DravaRix.XString.Inflect("star mission", Needed);

            // Needed 2 and Level 5 give "Complete 2 level 5 " followed by the word Inflect returns
            // for "star mission" and 2.
            return String.Format("Complete {0} level {1} {2}.", amount, Level, missionWord);
        }
    }
}
