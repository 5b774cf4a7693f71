/*
 * Counts missions whose Difficulty equals the configured Level, one per matching MissionCompleted
 * context. Its description states the level.
 */
using System;
using MongoDB.Bson.Serialization.Attributes;

namespace Starborne.Achievements.Triggers
{
    public class CompleteMissionOfLevel : ASingleTrigger
    {
        /// <summary>
        /// The level of the mission that we need to complete for this trigger 
        /// </summary>
        [BsonElement("L")]
        public int Level { get; set; }

        public CompleteMissionOfLevel()
        {
        }

        /// <summary>
        /// Takes the level before needed, unlike the building and outpost constructors, which take
        /// a type before needed.
        /// </summary>
        public CompleteMissionOfLevel(byte id, int level, int needed) : base(id, needed)
        {
            this.Level = level;
        }

        public CompleteMissionOfLevel(CompleteMissionOfLevel other) : base(other)
        {
            this.Level = other.Level;
        }

        public override AAchievementTrigger GetCopy()
        {
            return new CompleteMissionOfLevel(this);
        }

        public override bool Trigger(object context, Players.Profile.PlayerProfile profile)
        {
            if (!Completed)
            {
                var context1 = context as Actions.MissionCompleted;

                // A null context or any other difficulty leaves progress unchanged. With Level 2
                // and Needed 3, three difficulty 2 missions complete it.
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
            string missionWord = DravaRix.XString.Inflect("mission", Needed);

            // Needed 3 and Level 2 give "Complete 3 level 2 " followed by the word Inflect returns
            // for "mission" and 3.
            return String.Format("Complete {0} level {1} {2}.", amount, Level, missionWord);
        }
    }
}
