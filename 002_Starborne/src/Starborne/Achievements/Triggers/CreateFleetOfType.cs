/*
 * Counts assembled fleets whose type equals the configured UnitType, one per matching
 * FleetAssembled context. Its description names the unit type through AUnitTrigger's definition
 * lookup.
 */
using System;
using MongoDB.Bson.Serialization.Attributes;
using Prosper;
using Starborne.GameRules.Units;

namespace Starborne.Achievements.Triggers
{
    public class CreateFleetOfType : AUnitTrigger
    {
        public CreateFleetOfType() { }

        public CreateFleetOfType(byte id, UnitType type, int needed) : base(id, type, needed) { }

        public CreateFleetOfType(CreateFleetOfType other) : base(other) { }

        public override AAchievementTrigger GetCopy()
        {
            return new CreateFleetOfType(this);
        }

        public override bool Trigger(object context, Players.Profile.PlayerProfile profile)
        {
            if (!Completed)
            {
                var context1 = context as Actions.FleetAssembled;

                // A FleetAssembled context of another type, or any other context, returns false
                // without progress.
                if ((context1 != null) && (context1.Type == Type))
                {
                    AddProgress();
                    return true;
                }
            }

            return false;
        }

        public override string ToString()
        {
            string amount = Needed > 1 ? Needed.ToString() : "a";
            string unitWord = DravaRix.XString.Inflect("fleet", Needed);

            // The unit's definition Name sits between the amount and the word for "fleet", with
            // "a" as the article for Needed 1 whatever the name is.
            return String.Format("Create {0} {1} {2}.", amount, GetDefinition().Name, unitWord);
        }
    }
}
