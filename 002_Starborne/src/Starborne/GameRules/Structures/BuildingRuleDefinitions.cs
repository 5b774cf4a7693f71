/*
 * Serialized building rule set; BuildingRules copies its modifiers and converts BuildingTypes into
 * definitions keyed by Id.
 */
using System.Collections.Generic;

namespace Starborne.GameRules.Structures {
  public class BuildingRuleDefinitions {
    public int RootBuildingIndex { get; set; }

    public double BuildingCostModifier { get; set; }

    public double DowngradeReturnModifier { get; set; }

    public List<BuildingTypeDefinition> BuildingTypes { get; set; }

  }
}
