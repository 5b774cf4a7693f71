/*
 * Trigger that counts buildings destroyed on stations whose target is not an NPC, adding the whole
 * batch from one attack at once. Example: an attack listing 3 destroyed buildings adds 3 to
 * progress. Once Completed is set, later attacks add nothing. ToString writes "a" for a goal of
 * one and the number otherwise.
 */
using System;
using System.Linq;

namespace Starborne.Achievements.Triggers
{
    /// <summary>
    /// Adds up the buildings destroyed in attacks on player stations.
    /// </summary>
    public class DestroyBuilding : ASingleTrigger
    {
        public DestroyBuilding()
        {
        }

        public DestroyBuilding(DestroyBuilding other) : base(other)
        {
        }

        public DestroyBuilding(byte id, int needed) : base(id, needed)
        {
        }

        public override AAchievementTrigger GetCopy()
        {
            return new DestroyBuilding(this);
        }

        public override bool Trigger(object context, Players.Profile.PlayerProfile profile)
        {
            if (!Completed)
            {
                // Any other context fails the cast, becomes null and falls through to false.
                var action = context as Actions.StationAttacked;

                // Every battle adds to the total; one that adds nothing returns false.
                if (action != null && !action.Target.IsNpc && action.BuildingsDestroyed != null && action.BuildingsDestroyed.Count() > 0)
                {
                    // Count() enumerates the whole sequence, so repeated building ids each count.
                    AddProgress(action.BuildingsDestroyed.Count());
                    return true;
                }
            }

            return false;
        }

        public override string ToString()
        {
            string amount = Needed > 1 ? Needed.ToString() : "a";
            string buildingWord = DravaRix.XString.Inflect("building", Needed);

            return String.Format("Destroy {0} {1}.", amount, buildingWord);
        }
    }
}
