/*
 * Counts fleet events completed at one difficulty, compared against Level, one per matching
 * FleetEventCompleted context. Events of any other difficulty return false without progress.
 */
using System;
using MongoDB.Bson.Serialization.Attributes;

namespace Starborne.Achievements.Triggers
{
    public class CompleteFleetEventOfLevel : ASingleTrigger
    {
        public CompleteFleetEventOfLevel()
        {
        }

        public CompleteFleetEventOfLevel(CompleteFleetEventOfLevel other) : base(other)
        {
            this.Level = other.Level;
        }

        /// <summary>
        /// Leaves Level at its default of 0, so only difficulty 0 matches unless Level is assigned
        /// afterwards; the copy constructor carries Level over.
        /// </summary>
        public CompleteFleetEventOfLevel(byte id, int needed) : base(id, needed)
        {
        }

        /// <summary>
        /// The level of the fleet event that we need to complete for this trigger 
        /// </summary>
        [BsonElement("l")]
        public int Level { get; set; }

        public override AAchievementTrigger GetCopy()
        {
            return new CompleteFleetEventOfLevel(this);
        }

        public override bool Trigger(object context, Players.Profile.PlayerProfile profile)
        {
            if (!Completed)
            {
                Actions.FleetEventCompleted castedContext = context as Actions.FleetEventCompleted;

                if (castedContext != null)
                {
                    // Exact equality only: with Level 3, a difficulty 4 event does not count.
                    if (castedContext.Difficulty == this.Level)
                    {
                        Progress += 1;
                        CheckIfCompleted();
                        return true;
                    }
                }
            }

            return false;
        }

        public override string ToString()
        {
            // The description takes the same form as CompleteFleetEvent's and does not include
            // Level.
            string amount = Needed > 1 ? Needed.ToString() : "a";
            string missionWord = DravaRix.XString.Inflect("fleet event", Needed);

            return String.Format("Complete {0} {1}.", amount, missionWord);
        }
    }
}
