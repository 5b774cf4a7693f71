/*
 * Counting achievement trigger: every BuildingUpgraded action adds progress until the trigger is
 * completed.
 */
namespace Starborne.Achievements.Triggers
{
    using Actions;
    using Players.Profile;
    using DravaRix;

    public class UpgradeBuilding : ASingleTrigger
    {
        public UpgradeBuilding() { }

        public UpgradeBuilding(UpgradeBuilding other)
            : base(other) {}

        public UpgradeBuilding(byte id, int needed)
            : base(id, needed) {}


        public override AAchievementTrigger GetCopy() => new UpgradeBuilding(this);

        /// <summary>
        /// Any BuildingUpgraded counts, including one whose building is at level 1, while other
        /// contexts and finished triggers return false and change nothing.
        /// </summary>
        public override bool Trigger(object context, PlayerProfile profile)
        {
            if (Completed || !(context is BuildingUpgraded))
                return false;
            AddProgress();
            return true;
        }

        /// <summary>
        /// Needed 1 prints "a" before the word from XString.Inflect, and Needed 3 prints "3".
        /// </summary>
        public override string ToString() => string.Format("Upgrade {0} {1}.", Needed > 1 ? Needed.ToString() : "a", XString.Inflect("building", Needed));
    }
}
