/*
 * Keeps the active unit rule set as a static instance replaced by Initialize, which accepts a
 * loader, raw definitions or a built UnitRules. The constructor indexes unit definitions by type
 * and card slots by index; static helpers then combine a unit's base stats with level-based stat
 * progression, clamp experience thresholds, and scan definitions for units that depend on a given
 * building, outpost or card.
 */
using System.Collections.Generic;
using Prosper;
using Prosper.Attributes.Effects;
using Prosper.Attributes;
using Starborne.Commons.GameRules;
using System.Linq;
using Starborne.Shared.Commons.Attributes.Cards.Slots;

namespace Starborne.GameRules.Units {
  public class UnitRules {
    private static UnitRules _current;

    public static UnitRules Current {
      get {
        return _current;
      }
    }

    public double CostModifier { get; private set; }
    public double ProductionTimeModifier { get; private set; }
    public double MoveSpeedModifier { get; private set; }

    public int[] FleetExperienceLevelThresholds { get; private set; }

    public Dictionary<UnitType, UnitDefinition> Definitions { get; private set; }
    public List<LevelledEffect> StatProgression { get; private set; }

    public Dictionary<CardSlotIndex, ICardSlot> CardSlotConfiguration { get; private set; }

    public static void Initialize(IRuleLoader loader) {
      Initialize(loader.GetUnitRules());
    }

    public static void Initialize(UnitRuleDefinitions rules) {
      Initialize(new UnitRules(rules));
    }

    public static void Initialize(UnitRules properties) {
      _current = properties;
    }

    public static UnitDefinition GetDefinition(UnitType type) {
      return Current.Definitions.ContainsKey(type) ? Current.Definitions[type] : null;
    }

    public static IEnumerable<Effect> GetEffectsForLevel(int level) {
      // Select is deferred, so toEffect runs each time the result is enumerated rather than once.
      return Current.StatProgression.Select(e => e.toEffect(level));
    }

    public static IStats GetBaseStats(UnitType type, int level = 0) {
      // Level 0 returns the bare definition (null for an unknown type); higher levels wrap it with
      // the progression effects for that level.
      return level == 0 ? UnitRules.GetDefinition(type) as IStats : new StatCollection { BaseValues = UnitRules.GetDefinition(type), Effects = GetEffectsForLevel(level) };
    }

    public static int[] GetLevelThresholds() {
      return Current.FleetExperienceLevelThresholds;
    }

    /// <summary>
    /// Clamps the level into the array's range, e.g. with four thresholds level -2 reads index 0
    /// and level 9 reads index 3.
    /// </summary>
    public static int GetLevelThreshold(int level = 0) {
      if (level < 0) {
        level = 0;
      }
      if (level >= Current.FleetExperienceLevelThresholds.Length) {
        level = Current.FleetExperienceLevelThresholds.Length - 1;
      }

      return Current.FleetExperienceLevelThresholds[level];
    }

    public static IEnumerable<UnitDefinition> GetTypeDependantOnBuilding(int buildingId) {
      // Scans every definition on each call; no reverse index is kept.
      return Current.Definitions.Values.Where(d => d.RequiredBuildings.Contains(buildingId));
    }

    public static IEnumerable<UnitDefinition> GetTypesDependantOnOutpost(Prosper.Entities.Outposts.OutpostType type) {
      return Current.Definitions.Values.Where(d => d.RequiredOutposts.Contains(type));
    }

    public static IEnumerable<UnitDefinition> GetTypesDependantOnCard(int cardId) {
      return Current.Definitions.Values.Where(d => d.RequiredCards.Contains(cardId));
    }

    public UnitRules(UnitRuleDefinitions rules) {
      CostModifier = rules.CostModifier;
      ProductionTimeModifier = rules.ProductionTimeModifier;
      MoveSpeedModifier = rules.MoveSpeedModifier;
      // Duplicate unit types or card slot indices make ToDictionary throw.
      Definitions = rules.Units.ToDictionary(u => u.Type, u => u);
      StatProgression = rules.StatProgression;
      FleetExperienceLevelThresholds = rules.FleetExperienceLevelThresholds;
      CardSlotConfiguration = rules.CardSlotConfiguration.ToDictionary(slotConfig => slotConfig.Index, slotConfig => slotConfig);
    }
  }
}
