/*
 * Counts every OutpostUpgraded action with AddProgress until the trigger reports Completed.
 */
namespace Starborne.Achievements.Triggers
{
    using Actions;
    using Players.Profile;
    using DravaRix;

    public class UpgradeOutpost : ASingleTrigger
    {
        public UpgradeOutpost() { }

        public UpgradeOutpost(UpgradeOutpost other)
            : base(other) {}

        public UpgradeOutpost(byte id, int needed)
            : base(id, needed) {}


        public override AAchievementTrigger GetCopy() => new UpgradeOutpost(this);


        /// <summary>
        /// The outpost's type and level are not inspected here; only the action's class matters.
        /// </summary>
        public override bool Trigger(object context, PlayerProfile profile)
        {
            if (Completed || !(context is OutpostUpgraded))
                return false;
            AddProgress();
            return true;
        }

        /// <summary>
        /// Needed 1 prints "an", and Needed 4 prints "4" before the inflected word.
        /// </summary>
        public override string ToString() => string.Format("Upgrade {0} {1}.", Needed > 1 ? Needed.ToString() : "an", XString.Inflect("outpost", Needed));
    }
}
