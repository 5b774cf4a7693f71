/*
 * Serialized outpost rule set that the OutpostRules constructor copies, keying Definitions by each
 * entry's Type.
 */
using System.Collections.Generic;

namespace Starborne.GameRules.Structures {
  public class OutpostRuleDefinitions {
    public int MaxOutpostLevel { get; set; }

    public double ResourceReclamationScale { get; set; }

    public int ExpansionPointCost { get; set; }

    public List<OutpostDefinition> Definitions { get; set; }
  }
}
