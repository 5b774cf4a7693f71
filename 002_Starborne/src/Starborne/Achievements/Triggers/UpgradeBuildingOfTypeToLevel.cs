/*
 * Level-target trigger: Progress holds the highest level seen for one building type, and ToString
 * shows Needed as the level to reach.
 */
namespace Starborne.Achievements.Triggers
{
    using Actions;
    using Players.Profile;
    using DravaRix;

    public class UpgradeBuildingOfTypeToLevel : ABuildingTrigger
    {
        public UpgradeBuildingOfTypeToLevel() { }

        public UpgradeBuildingOfTypeToLevel(byte id, int type, int needed)
            : base(id, type, needed) {}

        public UpgradeBuildingOfTypeToLevel(UpgradeBuildingOfTypeToLevel other)
            : base(other) {}
        

        public override bool Trigger(object context, PlayerProfile profile)
        {
            if (Completed)
                return false;
            var action = context as BuildingUpgraded;
            // Equal or lower levels are ignored, so Progress only rises; for example, with
            // Progress 3 a level-3 upgrade returns false.
            if (action == null || action.TypeId != Type || Progress >= action.Building.Level)
                return false;
            // The level is assigned, not added, so a jump from 2 to 5 sets Progress to 5 at once.
            Progress = action.Building.Level;
            CheckIfCompleted();
            return true;
        }

        public override AAchievementTrigger GetCopy() => new UpgradeBuildingOfTypeToLevel(this);

        public override string ToString() => string.Format("Upgrade {0} {1} to level {2}.", XString.GetIndefiniteArticle(GetDefinition().Name), GetDefinition().Name, Needed);
    }
}
