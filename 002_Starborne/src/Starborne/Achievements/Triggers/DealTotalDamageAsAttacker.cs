using System;

namespace Starborne.Achievements.Triggers
{
    /// <summary>
    /// Adds up the damage done over all battles fought as the attacker.
    /// </summary>
    public class DealTotalDamageAsAttacker : ASingleTrigger
    {
        public DealTotalDamageAsAttacker()
        {
        }

        public DealTotalDamageAsAttacker(DealTotalDamageAsAttacker other) : base(other)
        {
        }

        public DealTotalDamageAsAttacker(byte id, int needed) : base(id, needed)
        {
        }

        public override AAchievementTrigger GetCopy()
        {
            return new DealTotalDamageAsAttacker(this);
        }

        public override bool Trigger(object context, Players.Profile.PlayerProfile profile)
        {
            if (!Completed)
            {
                var action = context as Actions.IAttackAction;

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
            return String.Format("Deal {0} damage in total as the attacker.", Needed);
        }
    }
}
