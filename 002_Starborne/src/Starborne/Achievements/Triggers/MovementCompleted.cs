/*
 * Achievement trigger counting completed movements of one stored MovementType. Each
 * completed-movement action whose type matches adds progress until Completed, and ToString builds
 * the goal text from Needed and that type.
 */
using System;
using Starborne.Commons.Events;

namespace Starborne.Achievements.Triggers
{
    /// <summary>
    /// Counts completed movements of the stored movement type.
    /// </summary>
    public class MovementCompleted : AMovementTrigger
    {
        public MovementCompleted()
        {
        }

        public MovementCompleted(MovementCompleted other) : base(other)
        {
        }

        public MovementCompleted(byte id, MovementType type, int needed) : base(id, type, needed)
        {
        }

        public override AAchievementTrigger GetCopy()
        {
            return new MovementCompleted(this);
        }

        public override bool Trigger(object context, Players.Profile.PlayerProfile profile)
        {
            if (!Completed)
            {
                var action = context as Actions.IMovementCompletedAction;

                // Any IMovementCompletedAction qualifies, but only when its MovementType equals
                // the stored Type; other types return false and leave progress as it was.
                if (action != null && action.MovementType == Type)
                {
                    AddProgress();
                    return true;
                }
            }

            return false;
        }

        public override string ToString()
        {
            // Needed 1 reads "Complete a <Type> ..." and Needed 5 reads "Complete 5 <Type> ...";
            // the noun goes through XString.Inflect with the same count.
            string amount = Needed > 1 ? Needed.ToString() : "a";

            return String.Format("Complete {0} {1} {2}.", amount, Type, DravaRix.XString.Inflect("movement", Needed));
        }
    }
}
