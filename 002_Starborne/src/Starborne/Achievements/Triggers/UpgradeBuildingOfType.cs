/*
 * Counts BuildingUpgraded actions whose building type ID matches the trigger's Type, until the
 * trigger is completed.
 */
namespace Starborne.Achievements.Triggers
{
    using Actions;
    using Players.Profile;
    using DravaRix;

    public class UpgradeBuildingOfType : ABuildingTrigger
    {
        public UpgradeBuildingOfType() { }

        public UpgradeBuildingOfType(UpgradeBuildingOfType other)
            : base(other) {}

        public UpgradeBuildingOfType(byte id, int type, int needed)
            : base(id, type, needed) {}


        public override AAchievementTrigger GetCopy() => new UpgradeBuildingOfType(this);


        /// <summary>
        /// Returns true only when progress was added, and a completed trigger ignores all input.
        /// </summary>
        public override bool Trigger(object context, PlayerProfile profile)
        {
            if (Completed)
                return false;
            var action = context as BuildingUpgraded;
            // A null cast result covers any context that is not a BuildingUpgraded.
            if (action == null || action.TypeId != Type)
                return false;

            AddProgress();
            return true;
        }

        /// <summary>
        /// For Needed 1 the article comes from GetIndefiniteArticle on the definition name, and
        /// above 1 the number is printed.
        /// </summary>
        public override string ToString() => string.Format("Upgrade {0} {1}.", Needed > 1 ? Needed.ToString() : XString.GetIndefiniteArticle(GetDefinition().Name), XString.Inflect(GetDefinition().Name, Needed));
    }
}
