/*
 * Stores in Progress the highest level reached by any upgraded outpost and checks completion after
 * each increase.
 */
namespace Starborne.Achievements.Triggers
{
    using System;
    using Actions;
    using Players.Profile;

    public class UpgradeOutpostToLevel : ASingleTrigger
    {
        public UpgradeOutpostToLevel(){}
        public UpgradeOutpostToLevel(UpgradeOutpostToLevel other)
            :base(other) { }
        public UpgradeOutpostToLevel(byte id, int needed)
            : base(id, needed){}


        public override AAchievementTrigger GetCopy() => new UpgradeOutpostToLevel(this);


        public override bool Trigger(object context, PlayerProfile profile)
        {
            if (Completed)
                return false;
            var action = context as OutpostUpgraded;
            // The outpost is resolved from OutpostManager by OutpostId, and a level at or below
            // Progress returns false.
            if (action == null || action.Outpost.Level <= Progress)
                return false;
            // For example, with Progress 2 and the outpost now at level 5, Progress becomes 5.
            Progress = action.Outpost.Level;
            CheckIfCompleted();
            return true;
        }

        public override string ToString() => string.Format("Upgrade an outpost to level {0}.", Needed);
    }
}
