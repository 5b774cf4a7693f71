using System;

namespace Starborne.Achievements.Triggers
{
    /// <summary>
    /// Adds up the damage done to enemies over all battles.
    /// </summary>
    public class DealTotalDamage : ASingleTrigger
    {
        public DealTotalDamage()
        {
        }

        public DealTotalDamage(DealTotalDamage other) : base(other)
        {
        }

        public DealTotalDamage(byte id, int needed) : base(id, needed)
        {
        }

        public override AAchievementTrigger GetCopy()
        {
            return new DealTotalDamage(this);
        }

        public override bool Trigger(object context, Players.Profile.PlayerProfile profile)
        {
            if (!Completed)
            {
                var action = context as Actions.ICombatAction;

                // Every battle adds to the total; one that adds nothing returns false.
                if (action != null && action.DamageDone > 0)
                {
                    AddProgress(action.DamageDone);
                    return true;
                }
            }

            return false;
        }

        public override string ToString()
        {
            return String.Format("Deal {0} damage in total.", Needed);
        }
    }
}
