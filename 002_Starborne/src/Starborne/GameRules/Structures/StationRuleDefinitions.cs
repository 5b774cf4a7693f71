using Prosper;
using Prosper.Attributes;
using Prosper.Attributes.Materials;
using System.Collections.Generic;
using Starborne.Shared.Commons.Attributes.Cards.Slots;

namespace Starborne.GameRules.Structures {
  /// <summary>
  /// Raw station rule data as loaded, turned into StationRules. Arrays indexed by level start at
  /// level 0.
  /// </summary>
  public class StationRuleDefinitions {
    public int MaxLevel { get; set; }

    public int ExpansionPointCost { get; set; }

    /// <summary>
    /// Building slots a station has at each level.
    /// </summary>
    public int[] BuildingSlotsPerLevel { get; set; }

    /// <summary>
    /// Influence yield a station needs to go from each level to the next, before the station's
    /// influence threshold modifier.
    /// </summary>
    public double[] LevelThresholds { get; set; }

    /// <summary>
    /// The recipe of each level: level 0 builds a station, level n upgrades it to n.
    /// </summary>
    public Recipe[] Recipes { get; set; }

    public DynamicResource StartingResources { get; set; }

    public DynamicResource CapitalStartingResources { get; set; }

    public List<ScalingAttribute> Stats { get; set; }

    /// <summary>
    /// Stats a capital has in place of the ones in Stats.
    /// </summary>
    public List<ScalingAttribute> CapitalStats { get; set; }

    public ICardSlot[] CardSlotConfiguration { get; set; }

    public StationRuleDefinitions() {
      BuildingSlotsPerLevel = new int[0];
      LevelThresholds = new double[0];
      Recipes = new Recipe[0];
      Stats = new List<ScalingAttribute>();
      CapitalStats = new List<ScalingAttribute>();
      CardSlotConfiguration = new ICardSlot[0];
    }
  }
}
