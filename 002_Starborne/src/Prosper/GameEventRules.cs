/*
 * Holds the tuning values for missions, star missions and fleet events in static properties that
 * Initialize copies from a GameEventDefinitions object, turning the raw numeric duration arrays
 * into TimeSpan arrays on the way. The lookup methods map a one-based level, difficulty or group
 * number to an array index by subtracting one. All of them except GetFleetEventUnspawnedDuration
 * check that index and throw ArgumentException when it falls outside the table. Initialize must
 * run before any lookup, since the tables stay null until it or a setter assigns them.
 */
using System;
using System.Linq;

namespace Prosper {

    public class GameEventRules {

        /// <summary>
        /// This and MissionInterferenceTable have public setters, so other code may replace them,
        /// but the next Initialize call overwrites them again.
        /// </summary>
        public static int FleetEventPendingTimeDebtCapInMinutes { get; set; }

        public static int[] MissionInterferenceTable { get; set; }

        public static TimeSpan[] FleetEventActiveTimeByGroup { get; private set; }
        public static TimeSpan[] FleetEventSpawnTimeByGroupInSeconds { get; private set; }
        public static TimeSpan[] FleetEventPendingTimeByDifficulty { get; private set; }

        public static double FleetEventDurationModifier { get; private set; }

        public static double MinimumToSucceedMission { get; private set; }

        public static int[,] MissionDifficultyTable { get; private set; }

        public static int MinimumToSucceedStarMission { get; private set; }

        public static int[] StarMissionDifficultyTable { get; private set; }

        public static double StarMissionMinimumModifierCap { get; private set; }

        public static double StarMissionMaximumModifierCap { get; private set; }

        public static double MinimumToSucceedFleetEvent { get; private set; }

        public static int[] FleetEventDifficultyTable { get; private set; }

        public static int GetMissionInterference(int level) {
            // Level 1 reads entry 0; with a five-entry table, level 5 reads entry 4, while level 0
            // or 6 fails the check and throws ArgumentException.
            int zeroBasedIndex = level - 1;
            if (zeroBasedIndex >= 0 && zeroBasedIndex < MissionInterferenceTable.Length)
                return MissionInterferenceTable[zeroBasedIndex];
            throw new ArgumentException("Cannot get interference value for missions of level " + level);
        }

        /// <summary>
        /// Values here were converted from minutes in Initialize, so a definitions entry of 90
        /// comes back as one hour thirty minutes.
        /// </summary>
        public static TimeSpan GetFleetEventDurationByDifficulty(int difficulty) {
            int zeroBasedIndex = difficulty - 1;
            if (zeroBasedIndex >= 0 && zeroBasedIndex < FleetEventActiveTimeByGroup.Length)
                return FleetEventActiveTimeByGroup[zeroBasedIndex];
            throw new ArgumentException("Cannot get FleetEvent active duration for difficulty " + difficulty);
        }

        public static TimeSpan GetFleetEventPendingDuration(int difficulty) {
            int zeroBasedIndex = difficulty - 1;
            if (zeroBasedIndex >= 0 && zeroBasedIndex < FleetEventPendingTimeByDifficulty.Length)
                return FleetEventPendingTimeByDifficulty[zeroBasedIndex];
            throw new ArgumentException("Cannot get FleetEvent pending duration for difficulty " + difficulty);
        }

        public static int GetFleetEventStatRequirementForLevel(int level) {
            int zeroBasedIndex = level - 1;

            if (zeroBasedIndex < 0 || zeroBasedIndex >= FleetEventDifficultyTable.Length)
                throw new ArgumentException("FleetEventDifficultyTable does not have values for level " + level);

            return FleetEventDifficultyTable[zeroBasedIndex];  // stat requirement based on level
        }

        public static int GetStarMissionStatRequirementForLevel(int level) {
            int zeroBasedIndex = level - 1;

            if (zeroBasedIndex < 0 || zeroBasedIndex >= StarMissionDifficultyTable.Length)
                throw new ArgumentException("StarMissionDifficultyTable does not have values for level " + level);

            return StarMissionDifficultyTable[zeroBasedIndex];
        }

        public static TimeSpan GetFleetEventUnspawnedDuration(int groupId) {
            // Unlike the other lookups there is no range check here: group 0 or a group past the
            // end throws IndexOutOfRangeException from the array access. Values were converted
            // from seconds, so a definitions entry of 90 gives one minute thirty seconds.
            return FleetEventSpawnTimeByGroupInSeconds[groupId - 1];
        }

        /// <summary>
        /// The int arrays are assigned by reference, so later edits to the definitions' tables show
        /// through here. The three duration arrays are new arrays built by Select and ToArray, and
        /// a null source duration array makes Select throw ArgumentNullException.
        /// </summary>
        public static void Initialize(GameEventDefinitions ruleDefinitions) {
            MinimumToSucceedMission = ruleDefinitions.MinimumToSucceedMission;
            MissionDifficultyTable = ruleDefinitions.MissionDifficultyTable;
            MissionInterferenceTable = ruleDefinitions.MissionInterferenceTable;

			MinimumToSucceedFleetEvent = ruleDefinitions.MinimumToSucceedFleetEvent;
            FleetEventDifficultyTable = ruleDefinitions.FleetEventDifficultyTable;
            // Spawn times are read as seconds, whereas the active and pending lists below are read
            // as minutes.
            FleetEventSpawnTimeByGroupInSeconds = ruleDefinitions.FleetEventSpawnTimeByGroupInSeconds.Select(TimeSpan.FromSeconds).ToArray(); // convert timespan values from double to timespan
            FleetEventActiveTimeByGroup = ruleDefinitions.FleetEventActiveTimeByGroup.Select(TimeSpan.FromMinutes).ToArray(); // convert timespan values from double to timespan
            FleetEventPendingTimeByDifficulty = ruleDefinitions.FleetEventPendingTimeByDifficulty.Select(TimeSpan.FromMinutes).ToArray(); // convert timespan values from double to timespan
            FleetEventDurationModifier = ruleDefinitions.FleetEventDurationModifier;
            FleetEventPendingTimeDebtCapInMinutes = ruleDefinitions.FleetEventPendingTimeDebtCapInMinutes;

			MinimumToSucceedStarMission = ruleDefinitions.MinimumToSucceedStarMission;
            StarMissionDifficultyTable = ruleDefinitions.StarMissionDifficultyTable;
            StarMissionMinimumModifierCap = ruleDefinitions.StarMissionMinimumModifierCap;
            StarMissionMaximumModifierCap = ruleDefinitions.StarMissionMaximumModifierCap;
        }
    }

    /// <summary>
    /// Raw settable input for GameEventRules.Initialize; its duration arrays are plain numbers
    /// whose units are fixed only by how Initialize converts them.
    /// </summary>
    public class GameEventDefinitions {
        public double MinimumToSucceedMission { get; set; }

        public int[,] MissionDifficultyTable { get; set; }

        public double MinimumToSucceedFleetEvent { get; set; }

        public int[] FleetEventDifficultyTable { get; set; }

        public double[] FleetEventActiveTimeByGroup { get; set; }
        public double[] FleetEventSpawnTimeByGroupInSeconds { get; set; }
        public double[] FleetEventPendingTimeByDifficulty { get; set; }

        public double FleetEventDurationModifier { get; set; }

        public int MinimumToSucceedStarMission { get; set; }

        public int[] StarMissionDifficultyTable { get; set; }

        public double StarMissionMinimumModifierCap { get; set; }

        public double StarMissionMaximumModifierCap { get; set; }

        public int[] MissionInterferenceTable { get; set; }

        public int FleetEventPendingTimeDebtCapInMinutes { get; set; }
    }
}
