/*
 * Records the highest level of any upgraded building in Progress and calls CheckIfCompleted after
 * each rise.
 */
namespace Starborne.Achievements.Triggers
{
    using System;
    using Actions;
    using Players.Profile;

    public class UpgradeBuildingToLevel : ASingleTrigger
    {
        public UpgradeBuildingToLevel(){}
        public UpgradeBuildingToLevel(UpgradeBuildingToLevel other)
            :base(other) { }

        public UpgradeBuildingToLevel(byte id, int needed)
            : base(id, needed){}


        public override AAchievementTrigger GetCopy() => new UpgradeBuildingToLevel(this);

        public override bool Trigger(object context, PlayerProfile profile)
        {
            if (Completed)
                return false;
            var action = context as BuildingUpgraded;
            // The level is read through the action's lazily resolved Building, and a level not
            // above Progress changes nothing.
            if (action == null || action.Building.Level <= Progress)
                return false;
            // For example, with Progress 4 and an upgrade to 6, Progress becomes 6 and skips 5.
            Progress = action.Building.Level;
            CheckIfCompleted();
            return true;
        }

        public override string ToString() => string.Format("Upgrade a building to level {0}.", Needed);
    }
}
