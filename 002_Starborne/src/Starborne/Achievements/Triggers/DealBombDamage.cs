using System;

namespace Starborne.Achievements.Triggers
{
    /// <summary>
    /// Counts the most bomb damage done to a player station in a single attack.
    /// </summary>
    public class DealBombDamage : ASingleTrigger
    {
        public DealBombDamage()
        {
        }

        public DealBombDamage(DealBombDamage other) : base(other)
        {
        }

        public DealBombDamage(byte id, int needed) : base(id, needed)
        {
        }

        public override AAchievementTrigger GetCopy()
        {
            return new DealBombDamage(this);
        }

        public override bool Trigger(object context, Players.Profile.PlayerProfile profile)
        {
            if (!Completed)
            {
                var action = context as Actions.StationAttacked;

                // The best single battle counts, so a weaker battle later changes nothing.
                if (action != null && !action.Target.IsNpc && action.BombDamage > Progress)
                {
                    return updateProgress(action.BombDamage);
                }
            }

            return false;
        }

        public override string ToString()
        {
            return String.Format("Deal {0} bomb damage in a single attack.", Needed);
        }
    }
}
