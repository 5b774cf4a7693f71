/*
 * Counts battles won as the defender, using IDefenceAction contexts such as StationDefended.
 */
namespace Starborne.Achievements.Triggers
{
    using Actions;
    using Players.Profile;
    using DravaRix;

    public class WinWhenDefending : ASingleTrigger
    {
        public WinWhenDefending() {}

        public WinWhenDefending(WinWhenDefending other)
            : base(other) {}

        public WinWhenDefending(byte id, int needed)
            : base(id, needed) {}


        public override AAchievementTrigger GetCopy() => new WinWhenDefending(this);


        public override bool Trigger(object context, PlayerProfile profile)
        {
            if (Completed)
                return false;
            var action = context as IDefenceAction;
            // Only Victory is checked here; the target is not inspected, so battles against NPCs
            // count too.
            if (action == null || !action.Victory)
                return false;
            // One is added per win, before CheckIfCompleted runs.
            Progress++;
            CheckIfCompleted();
            return true;
        }

        /// <summary>
        /// Needed above 1 prints the number, and any other value prints "a".
        /// </summary>
        public override string ToString() => string.Format("Win {0} {1} as a defender.", Needed > 1 ? Needed.ToString() : "a", XString.Inflect("battle", Needed));
    }
}
