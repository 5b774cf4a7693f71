/*
 * Counts won battles from any ICombatAction, which includes both attacking and defending station
 * combat, and excludes NPC targets.
 */
namespace Starborne.Achievements.Triggers
{
    using Actions;
    using Players.Profile;
    using DravaRix;

    public class WinCombat : ASingleTrigger
    {
        public WinCombat() { }

        public WinCombat(WinCombat other)
            : base(other) {}

        public WinCombat(byte id, int needed)
            : base(id, needed) {}

        public override AAchievementTrigger GetCopy() => new WinCombat(this);

        public override bool Trigger(object context, PlayerProfile profile)
        {
            if (Completed)
                return false;
            var action = context as ICombatAction;
            // All three conditions must hold: the context is a combat action, the target is not an
            // NPC, and Victory is set.
            if (action == null || action.Target.IsNpc || !action.Victory)
                return false;
            // Each win adds exactly one to Progress before the completion check.
            Progress++;
            CheckIfCompleted();
            return true;
        }

        public override string ToString() => string.Format("Win {0} {1}.", Needed > 1 ? Needed.ToString() : "a", XString.Inflect("battle", Needed));
    }
}
