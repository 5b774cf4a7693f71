using Prosper;
using Prosper.Attributes;
using Prosper.Attributes.Materials;
using Starborne.Commons.GameRules;
using System.Collections.Generic;
using System.Linq;
using Starborne.Shared.Commons.Attributes.Cards.Slots;

namespace Starborne.GameRules.Structures {
  /// <summary>
  /// Process-wide station rules: levels, building slots, influence thresholds, recipes, starting
  /// resources, base stats and card slots. Static helpers read Current and throw until Initialize
  /// has run.
  /// </summary>
  public class StationRules {
    private static StationRules _current;

    public static StationRules Current {
      get {
        return _current;
      }
    }

    public int MaxLevel { get; private set; }

    public int ExpansionPointCost { get; private set; }

    public int[] BuildingSlotsPerLevel { get; private set; }

    private double[] LevelThresholds { get; set; }

    private Recipe[] Recipes { get; set; }

    private DynamicResource StartingResources { get; set; }

    private DynamicResource CapitalStartingResources { get; set; }

    private Dictionary<Attrib, ScalingAttribute> Stats { get; set; }

    private Dictionary<Attrib, ScalingAttribute> CapitalStats { get; set; }

    public Dictionary<CardSlotIndex, ICardSlot> CardSlotConfiguration { get; private set; }

    public static void Initialize(IRuleLoader loader) {
      Initialize(loader.GetStationRules());
    }

    public static void Initialize(StationRuleDefinitions rules) {
      Initialize(new StationRules(rules));
    }

    public static void Initialize(StationRules current) {
      _current = current;
    }

    public StationRules(StationRuleDefinitions rules) {
      MaxLevel = rules.MaxLevel;
      ExpansionPointCost = rules.ExpansionPointCost;
      BuildingSlotsPerLevel = rules.BuildingSlotsPerLevel;
      LevelThresholds = rules.LevelThresholds;
      Recipes = rules.Recipes;
      StartingResources = rules.StartingResources;
      CapitalStartingResources = rules.CapitalStartingResources;
      // One entry per attribute and one slot per index; duplicates throw here.
      Stats = rules.Stats.ToDictionary(s => s.TargetAttribute, s => s);
      CapitalStats = rules.CapitalStats.ToDictionary(s => s.TargetAttribute, s => s);
      CardSlotConfiguration = rules.CardSlotConfiguration.ToDictionary(slotConfig => slotConfig.Index, slotConfig => slotConfig);
    }

    #region Lookup

    public static DynamicResource GetStartingResources(bool isCapital) {
      return isCapital ? Current.CapitalStartingResources : Current.StartingResources;
    }

    public static double GetAttribute(Attrib attribute, int atLevel) {
      return GetAttribute(attribute, atLevel, false);
    }

    /// <summary>
    /// A capital reads CapitalStats first; an attribute in neither list gives the attribute
    /// default.
    /// </summary>
    public static double GetAttribute(Attrib attribute, int atLevel, bool isCapital) {
      ScalingAttribute stat;
      if (isCapital && Current.CapitalStats.TryGetValue(attribute, out stat)) {
        return stat.GetValueAt(atLevel);
      }
      if (Current.Stats.TryGetValue(attribute, out stat)) {
        return stat.GetValueAt(atLevel);
      }
      return XAttrib.Default(attribute);
    }

    /// <summary>
    /// The base stats of a station at a level, read from the rules on each access.
    /// </summary>
    public static IStats GetBaseStats(int level, bool isCapital) {
      return new BaseStats(level, isCapital);
    }

    /// <summary>
    /// Clamps the level into the recipe array, e.g. with 4 recipes level 6 reads index 3.
    /// </summary>
    public static Recipe GetRecipe(int level) {
      return Current.Recipes[ClampIndex(level, Current.Recipes.Length)];
    }

    #endregion

    #region Influence

    /// <summary>
    /// The influence yield needed to go from level radius to the next; the level is clamped into
    /// the threshold array as in GetRecipe. Example: threshold 100 with modifier 1.5 gives 150.
    /// </summary>
    public static double GetNextLevelThreshold(int radius, double modifier) {
      return Current.LevelThresholds[ClampIndex(radius, Current.LevelThresholds.Length)] * modifier;
    }

    /// <summary>
    /// The highest level whose thresholds the yield has all reached, at most MaxLevel. Example:
    /// thresholds 100, 250, 500 with modifier 1 give level 2 for a yield of 300.
    /// </summary>
    public static int CalculateEffectiveLevel(double influenceYield, double modifier) {
      int level = 0;
      while (level < Current.MaxLevel && level < Current.LevelThresholds.Length
             && influenceYield >= Current.LevelThresholds[level] * modifier) {
        level++;
      }
      return level;
    }

    #endregion

    private static int ClampIndex(int index, int length) {
      if (index >= length) {
        index = length - 1;
      }
      if (index < 0) {
        index = 0;
      }
      return index;
    }

    /// <summary>
    /// Station base values at one level, as StationRules.GetAttribute gives them.
    /// </summary>
    private class BaseStats : IStats {
      private readonly int _level;
      private readonly bool _isCapital;

      public BaseStats(int level, bool isCapital) {
        _level = level;
        _isCapital = isCapital;
      }

      public double this[Attrib attribute] {
        get { return GetAttribute(attribute, _level, _isCapital); }
      }
    }
  }
}
