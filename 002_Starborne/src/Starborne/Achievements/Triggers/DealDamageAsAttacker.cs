using System;

namespace Starborne.Achievements.Triggers
{
    /// <summary>
    /// Counts the most damage done in a single battle as the attacker.
    /// </summary>
    public class DealDamageAsAttacker : ASingleTrigger
    {
        public DealDamageAsAttacker()
        {
        }

        public DealDamageAsAttacker(DealDamageAsAttacker other) : base(other)
        {
        }

        public DealDamageAsAttacker(byte id, int needed) : base(id, needed)
        {
        }

        public override AAchievementTrigger GetCopy()
        {
            return new DealDamageAsAttacker(this);
        }

        public override bool Trigger(object context, Players.Profile.PlayerProfile profile)
        {
            if (!Completed)
            {
                var action = context as Actions.IAttackAction;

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
            return String.Format("Deal {0} damage in a single battle as the attacker.", Needed);
        }
    }
}
