/*
 * Counts building constructions of any type. It treats a BuildingUpgraded context whose building
 * is now at level 1 as a construction, counting one per such context.
 */
using System;
using MongoDB.Bson.Serialization.Attributes;
namespace Starborne.Achievements.Triggers
{
    public class ConstructBuilding : ASingleTrigger
    {
        public ConstructBuilding()
        {
        }

        public ConstructBuilding(ConstructBuilding other) : base(other)
        {
        }

        public ConstructBuilding(byte id, int needed) : base(id, needed)
        {
        }

        public override AAchievementTrigger GetCopy()
        {
            return new ConstructBuilding(this);
        }

        public override bool Trigger(object context, Players.Profile.PlayerProfile profile)
        {
            if (!Completed)
            {
                var context1 = context as Actions.BuildingUpgraded;

                // Upgrades to level 2 or higher do not count; ConstructBuildingOfType decides
                // construction through WasConstruction instead of this level check.
                if (context1 != null && context1.Building.Level == 1)
                {
                    Progress += 1;
                    CheckIfCompleted();
                    return true;
                }
            }

            return false;
        }

        public override string ToString()
        {
            // Needed 1 prints "a"; any larger Needed prints the number.
            string amount = Needed > 1 ? Needed.ToString() : "a";
            string buildingWord = DravaRix.XString.Inflect("building", Needed);

            return String.Format("Construct {0} {1}.", amount, buildingWord);
        }
    }
}
