/*
 * Keeps in Progress the highest level reached by outposts of one type, and ToString shows Needed
 * as the target level.
 */
namespace Starborne.Achievements.Triggers
{
    using Actions;
    using Players.Profile;
    using Prosper.Entities.Outposts;
    using DravaRix;

    public class UpgradeOutpostOfTypeToLevel : AOutpostTrigger
    {
        public UpgradeOutpostOfTypeToLevel(){}
        public UpgradeOutpostOfTypeToLevel(byte id, OutpostType type, int needed)
            :base(id, type, needed){}
        public UpgradeOutpostOfTypeToLevel(UpgradeOutpostOfTypeToLevel other)
            :base(other){}

        public override bool Trigger(object context, PlayerProfile profile)
        {
            if (Completed)
                return false;
            var action = context as OutpostUpgraded;
            // The level comes from action.Outpost, looked up by OutpostId, while the type check
            // uses the action's Type field; equal levels are rejected.
            if (action == null || action.Type != Type || Progress >= action.Outpost.Level)
                return false;
            // For example, Progress 1 and a level-3 upgrade set Progress to 3 before
            // CheckIfCompleted runs.
            Progress = action.Outpost.Level;
            CheckIfCompleted();
            return true;
        }

        public override AAchievementTrigger GetCopy() => new UpgradeOutpostOfTypeToLevel(this);

        public override string ToString() => string.Format("Upgrade {0} {1} to level {2}.", XString.GetIndefiniteArticle(GetDefinition().Name), GetDefinition().Name, Needed);
    }
}
