/*
 * Holds the number of combat rounds and the per-round base modifiers as static values. These read
 * as zero until Initialize assigns them, so Initialize must run before GetTotalRounds or the
 * modifiers are used.
 */
using Starborne.Commons.Events;

namespace Starborne.GameRules.Units
{
    public static class CombatRules
    {
        public static void Initialize()
        {
            AssaultTotalRounds = 5;
            RaidTotalRounds = 3;
            RoundSuppressionBaseMod = -0.2;
            RoundEngagementBaseMod = 1;
            RoundBombardmentBaseMod = 1.0;
        }

        /// <summary>
        /// After Initialize, Raid gives 3 rounds and Assault gives 5. Any other combat type gets 0
        /// rounds.
        /// </summary>
        public static int GetTotalRounds(CombatType type)
        {
            switch (type)
            {
                case CombatType.Raid:
                    return RaidTotalRounds;
                case CombatType.Assault:
                    return AssaultTotalRounds;
                default:
                    return 0;
            }
        }

        public static double RoundSuppressionBaseMod { get; private set; }
        public static double RoundEngagementBaseMod { get; private set; }
        public static double RoundBombardmentBaseMod { get; private set; }
        public static int AssaultTotalRounds { get; private set; }
        public static int RaidTotalRounds { get; private set; }
    }
}
