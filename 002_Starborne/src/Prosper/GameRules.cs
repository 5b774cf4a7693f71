/*
 * Keeps server-wide game settings in static properties, filled in one pass by Initialize from a
 * GameRuleDefinitions object that is either given directly or fetched through an IRuleLoader.
 * Properties with private setters change only through Initialize or, for the two ESA values,
 * SetEsaProtection and SetEsaProtectionPeriod. The rest have public setters, so any caller can
 * change them until the next Initialize overwrites them. Initialize calls CombatRules.Initialize
 * last, after every value here is assigned.
 */
using Starborne.Commons.GameRules;
using System.Collections.Generic;
using Prosper.Attributes;
using Starborne.GameRules.Units;

namespace Prosper {
    public static class GameRules {

        public static bool UltraFastMode { get; set; }
        public static double StarpointFunctionPowerbase { get; private set; }
        public static double StarpointFunctionOffset { get; private set; }
        public static double OutOfSupplyPenaltyModifier { get; private set; }
        public static bool AllowOverdraft { get; set; }

        public static double UnitSpeedModifier { get; set; }
        public static double ExpansionPointYieldModifier { get; private set; }

        public static double StructureCostModifier { get; set; }
        public static double BuildingConstructionSpeedModifier { get; set; }
        public static double BuildingCostModifier { get; set; }

        public static double UnitProductionSpeedModifier { get; set; }
        public static double UnitCostModifier { get; set; }

        // Combat Rule Overrides
        public static int BuildingsAttackedPerBomber { get; private set; }

        public static int AttackCombatRounds { get; private set; }

        public static int RaidCombatRounds { get; private set; }

        public static int MinimumRoundsForDetailedReport { get; private set; }
        
        public static bool EsaProtectionEnabled { get; private set; }

        public static int EsaProtectionPeriod { get; private set; }
        /// <summary>
        /// Read by the IsFull extension in GameRuleHelpers; it stays 0 until Initialize runs, so
        /// every alliance counts as full before then.
        /// </summary>
        public static int MaxAllianceSize { get; private set; }

        public static int MaxAllianceRelations { get; private set; }

        public static int NumberOfNpcs { get; private set; }

        public static double MissionToHexRatio { get; private set; }

        /// <summary>
        /// Changes ESA protection without a full reload; the next Initialize call overwrites this
        /// with the definitions' value.
        /// </summary>
        public static void SetEsaProtection(bool isEnabled) {
            EsaProtectionEnabled = isEnabled;
        }

        /// <summary>
        /// The parameter is a count of days; like SetEsaProtection, the value lasts only until
        /// Initialize runs again.
        /// </summary>
        public static void SetEsaProtectionPeriod(int days) {
            EsaProtectionPeriod = days;
        }

        /// <summary>
        /// Pulls the definitions from the loader and runs the same copy as the overload below.
        /// </summary>
        public static void Initialize(IRuleLoader loader) {
            Initialize(loader.GetGameRules());
        }

        /// <summary>
        /// Copies each definition value in turn; none is validated or range-checked, so zero or
        /// negative modifiers pass straight through.
        /// </summary>
        public static void Initialize(GameRuleDefinitions rules) {
            UltraFastMode = rules.UltraFastMode;
            StarpointFunctionPowerbase = rules.StarpointFunctionPowerbase;
            StarpointFunctionOffset = rules.StarpointFunctionOffset;
            OutOfSupplyPenaltyModifier = rules.OutOfSupplyPenaltyModifier;
            AllowOverdraft = rules.AllowOverdraft;

            // Empire Related rules
            ExpansionPointYieldModifier = rules.ExpansionPointYieldModifier;

            // Station Related rules
            StructureCostModifier = rules.StructureCostModifier;
            BuildingConstructionSpeedModifier = rules.BuildingConstructionSpeedModifier;
            BuildingCostModifier = rules.BuildingCostModifier;

            UnitProductionSpeedModifier = rules.UnitProductionSpeedModifier;
            UnitCostModifier = rules.UnitCostModifier;
            UnitSpeedModifier = rules.UnitSpeedModifier;

            // Combat Rule Overrides
            BuildingsAttackedPerBomber = rules.BuildingsAttackedPerBomber;
            AttackCombatRounds = rules.AttackCombatRounds;
            RaidCombatRounds = rules.RaidCombatRounds;
            MinimumRoundsForDetailedReport = rules.MinimumRoundsForDetailedReport;

            // ESA Protection
            EsaProtectionEnabled = rules.EsaProtectionEnabled;
            EsaProtectionPeriod = rules.EsaProtectionPeriod;

            // Alliance Rule Overrides
            MaxAllianceSize = rules.MaxAllianceSize;
            MaxAllianceRelations = rules.MaxAllianceRelations;
            NumberOfNpcs = rules.NumberOfNpcs;
            MissionToHexRatio = rules.MissionToHexRatio;

            // Battle Loggers Rule Overrides
            MaxTopBattlesOfGame = rules.MaxTopBattlesOfGame;
            MaxTopRecentBattles = rules.MaxTopRecentBattles;
            NumMinutesForTopRecentBattles = rules.NumMinutesForTopRecentBattles;

            MaxDestroyedStations = rules.MaxDestroyedStations;
            NumMinutesForDestroyedStations = rules.NumMinutesForDestroyedStations;
            CapitalStationDestructionAllowed = rules.CapitalStationDestructionAllowed;

            // Assigns the array by reference, so later edits to the definitions' array change
            // these ids too.
            DefaultAvatarImageIds = rules.DefaultAvatarImageIds;

            // Wraps the definitions' Attrib-to-value dictionary in a StatValues object exposed
            // only through IStats.
            EmpireBaseStats = new StatValues(rules.EmpireBaseStats);

            // Runs after every property above is set, so if CombatRules reads values from
            // GameRules during its setup, it sees this call's values rather than earlier ones.
            CombatRules.Initialize();
        }

        /// <summary>
        /// These battle logger and station values have public setters, so they can be adjusted
        /// after Initialize and are reset by its next call.
        /// </summary>
        public static int MaxTopBattlesOfGame { get; set; }
        public static int MaxTopRecentBattles { get; set; }
        public static int NumMinutesForTopRecentBattles { get; set; }
        public static int MaxDestroyedStations { get; set; }
        public static int NumMinutesForDestroyedStations { get; set; }
        public static bool CapitalStationDestructionAllowed { get; set; }

        public static string[] DefaultAvatarImageIds { get; private set; }

        public static IStats EmpireBaseStats { get; private set; }
    }

    /// <summary>
    /// Plain settable container that Initialize copies from; it holds no logic beyond the default
    /// stats set in its constructor.
    /// </summary>
    public class GameRuleDefinitions {
        public bool UltraFastMode { get; set; }
        public double StarpointFunctionPowerbase { get; set; }

        public double StarpointFunctionOffset { get; set; }

        public double OutOfSupplyPenaltyModifier { get; set; }

        public bool AllowOverdraft { get; set; }
        
        public double ExpansionPointYieldModifier { get; set; }
        public double StructureCostModifier { get; set; }
        public double BuildingConstructionSpeedModifier { get; set; }

        public double BuildingCostModifier { get; set; }

        public double UnitProductionSpeedModifier { get; set; }

        public double UnitCostModifier { get; set; }

        public double UnitSpeedModifier { get; set; }

        public int BuildingsAttackedPerBomber { get; set; }

        public int AttackCombatRounds { get; set; }

        public int RaidCombatRounds { get; set; }

        public int MinimumRoundsForDetailedReport { get; set; }

        public bool EsaProtectionEnabled { get; set; }

        public int EsaProtectionPeriod { get; set; }

        public int MaxAllianceSize { get; set; }

        public int MaxAllianceRelations { get; set; }

        public int MaxTopBattlesOfGame { get; set; }
        public int MaxTopRecentBattles { get; set; }
        public int NumMinutesForTopRecentBattles { get; set; }
        public int MaxDestroyedStations { get; set; }
        public int NumMinutesForDestroyedStations { get; set; }
        public bool CapitalStationDestructionAllowed { get; set; }

        public string[] DefaultAvatarImageIds { get; set; }

        public Dictionary<Attrib, double> EmpireBaseStats { get; set; }

        public int NumberOfNpcs { get; set; }

        public double MissionToHexRatio { get; set; }

        /// <summary>
        /// Seeds EmpireBaseStats with OPERATIVES_COUNT 1 and OPERATIVES_STRENGTH 30; assigning the
        /// property afterwards replaces the whole dictionary, so these two entries are lost unless
        /// the new one includes them.
        /// </summary>
        public GameRuleDefinitions() {
            EmpireBaseStats = new Dictionary<Attrib, double> {
                {Attrib.OPERATIVES_COUNT, 1},
                {Attrib.OPERATIVES_STRENGTH, 30}
            };
        }
    }
}
