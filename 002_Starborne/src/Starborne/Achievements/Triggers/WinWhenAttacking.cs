/*
 * Counts battles won as the attacker, using IAttackAction contexts such as StationAttacked, and
 * skips NPC targets.
 */
namespace Starborne.Achievements.Triggers
{
    using Actions;
    using Players.Profile;
    using DravaRix;

    public class WinWhenAttacking : ASingleTrigger
    {
        public WinWhenAttacking() {}

        public WinWhenAttacking(WinWhenAttacking other)
            : base(other) {}

        public WinWhenAttacking(byte id, int needed)
            : base(id, needed) {}


        public override AAchievementTrigger GetCopy() => new WinWhenAttacking(this);


        public override bool Trigger(object context, PlayerProfile profile)
        {
            if (Completed)
                return false;
            var action = context as IAttackAction;
            // Losses, NPC targets and contexts that are not attacks return false without changing
            // Progress.
            if (action == null || action.Target.IsNpc || !action.Victory)
                return false;
            // Progress rises by one for each qualifying win, and then CheckIfCompleted runs.
            Progress++;
            CheckIfCompleted();
            return true;
        }

        /// <summary>
        /// Needed 1 prints "a" before the inflected word, and higher values print the count.
        /// </summary>
        public override string ToString() => string.Format("Win {0} {1} as the attacker.", Needed > 1 ? Needed.ToString() : "a", XString.Inflect("battle", Needed));
    }
}
