using System;

namespace Starborne.Achievements.Triggers
{
    /// <summary>
    /// Adds up the bomb damage done to player stations over all attacks.
    /// </summary>
    public class DealTotalBombDamage : ASingleTrigger
    {
        public DealTotalBombDamage()
        {
        }

        public DealTotalBombDamage(DealTotalBombDamage other) : base(other)
        {
        }

        public DealTotalBombDamage(byte id, int needed) : base(id, needed)
        {
        }

        public override AAchievementTrigger GetCopy()
        {
            return new DealTotalBombDamage(this);
        }

        public override bool Trigger(object context, Players.Profile.PlayerProfile profile)
        {
            if (!Completed)
            {
                var action = context as Actions.StationAttacked;

                // Every battle adds to the total; one that adds nothing returns false.
                if (action != null && !action.Target.IsNpc && action.BombDamage > 0)
                {
                    AddProgress(action.BombDamage);
                    return true;
                }
            }

            return false;
        }

        public override string ToString()
        {
            return String.Format("Deal {0} bomb damage in total.", Needed);
        }
    }
}
