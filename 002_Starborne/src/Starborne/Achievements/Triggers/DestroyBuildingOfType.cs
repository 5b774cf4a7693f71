/*
 * Trigger that counts only the destroyed buildings whose id equals the stored Type, on stations
 * whose target is not an NPC. Example: destroyed ids [4, 4, 9] with Type 4 add 2 to progress; with
 * Type 7 nothing is added and Trigger returns false. The goal text takes the building name from
 * GetDefinition.
 */
using System;
using System.Linq;

namespace Starborne.Achievements.Triggers
{
    /// <summary>
    /// Adds up the buildings of the stored type destroyed in attacks on player stations.
    /// </summary>
    public class DestroyBuildingOfType : ABuildingTrigger
    {
        public DestroyBuildingOfType()
        {
        }

        public DestroyBuildingOfType(DestroyBuildingOfType other) : base(other)
        {
        }

        public DestroyBuildingOfType(byte id, int type, int needed) : base(id, type, needed)
        {
        }

        public override AAchievementTrigger GetCopy()
        {
            return new DestroyBuildingOfType(this);
        }

        public override bool Trigger(object context, Players.Profile.PlayerProfile profile)
        {
            if (!Completed)
            {
                var action = context as Actions.StationAttacked;

                // Every battle adds to the total; one that adds nothing returns false.
                if (action != null && !action.Target.IsNpc && action.BuildingsDestroyed != null && action.BuildingsDestroyed.Count(id => id == Type) > 0)
                {
                    AddProgress(action.BuildingsDestroyed.Count(id => id == Type));
                    return true;
                }
            }

            return false;
        }

        public override string ToString()
        {
            // For a goal of one, the article comes from the definition's name, so it matches that
            // name rather than a fixed "a".
            string amount = Needed > 1 ? Needed.ToString() : DravaRix.XString.GetIndefiniteArticle(GetDefinition().Name);
            string buildingWord = DravaRix.XString.Inflect(GetDefinition().Name, Needed);

            return String.Format("Destroy {0} {1}.", amount, buildingWord);
        }
    }
}
