using System;

namespace Starborne.Achievements.Triggers
{
    /// <summary>
    /// Adds up the damage done over all battles fought as the defender.
    /// </summary>
    public class DealTotalDamageAsDefender : ASingleTrigger
    {
        public DealTotalDamageAsDefender()
        {
        }

        public DealTotalDamageAsDefender(DealTotalDamageAsDefender other) : base(other)
        {
        }

        public DealTotalDamageAsDefender(byte id, int needed) : base(id, needed)
        {
        }

        public override AAchievementTrigger GetCopy()
        {
            return new DealTotalDamageAsDefender(this);
        }

        public override bool Trigger(object context, Players.Profile.PlayerProfile profile)
        {
            if (!Completed)
            {
                var action = context as Actions.IDefenceAction;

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
            return String.Format("Deal {0} damage in total as the defender.", Needed);
        }
    }
}
