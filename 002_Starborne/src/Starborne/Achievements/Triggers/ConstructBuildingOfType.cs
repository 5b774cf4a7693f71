/*
 * Counts constructions of buildings whose TypeId equals the configured Type, reading
 * BuildingUpgraded contexts filtered by WasConstruction. Its description names the building type
 * through ABuildingTrigger's definition lookup.
 */
using System;
using MongoDB.Bson.Serialization.Attributes;
namespace Starborne.Achievements.Triggers
{
    public class ConstructBuildingOfType : ABuildingTrigger
    {
        public ConstructBuildingOfType()
        {
        }

        public ConstructBuildingOfType(ConstructBuildingOfType other) : base(other)
        {
        }

        public ConstructBuildingOfType(byte id, int type, int needed) : base(id, type, needed)
        {
        }

        public override AAchievementTrigger GetCopy()
        {
            return new ConstructBuildingOfType(this);
        }

        public override bool Trigger(object context, Players.Profile.PlayerProfile profile)
        {
            if (!Completed)
            {
                var context1 = context as Actions.BuildingUpgraded;

                // The conditions are checked left to right, so a null context never reaches
                // WasConstruction or Building, and a non-construction never reaches the type
                // comparison.
                if ((context1 != null) && (context1.WasConstruction()) && (context1.Building.TypeId == Type))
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
            // The article and the inflected noun both derive from the definition's Name, which is
            // looked up twice.
            string amount = Needed > 1 ? Needed.ToString() : DravaRix.XString.GetIndefiniteArticle(GetDefinition().Name);
            string buildingWord = DravaRix.XString.Inflect(GetDefinition().Name, Needed);

            return String.Format("Construct {0} {1}.", amount, buildingWord);
        }
    }
}
