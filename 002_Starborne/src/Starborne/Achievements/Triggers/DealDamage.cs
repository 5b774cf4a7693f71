using System;

namespace Starborne.Achievements.Triggers
{
    /// <summary>
    /// Counts the most damage done to the enemy in a single battle.
    /// </summary>
    public class DealDamage : ASingleTrigger
    {
        public DealDamage()
        {
        }

        public DealDamage(DealDamage other) : base(other)
        {
        }

        public DealDamage(byte id, int needed) : base(id, needed)
        {
        }

        public override AAchievementTrigger GetCopy()
        {
            return new DealDamage(this);
        }

        public override bool Trigger(object context, Players.Profile.PlayerProfile profile)
        {
            if (!Completed)
            {
                var action = context as Actions.ICombatAction;

                // The best single battle counts, so a weaker battle later changes nothing.
                if (action != null && action.DamageDone > Progress)
                {
                    return updateProgress(action.DamageDone);
                }
            }

            return false;
        }

        public override string ToString()
        {
            return String.Format("Deal {0} damage in a single battle.", Needed);
        }
    }
}
