/*
 * Describes one unit type: its name, allowed operations, base stats and the buildings, outposts
 * and cards it requires. As an IStats it answers attribute lookups through the indexer.
 */
using Prosper;
using Prosper.Attributes;
using Starborne.Commons.Events;
using Prosper.Entities.Outposts;
using System.Collections.Generic;

namespace Starborne.GameRules.Units {
  public class UnitDefinition : IStats {
    public UnitType Type { get; set; }
    public string Name { get; set; }
    public string StringId { get; set; }
    public bool Producible { get; set; }
    public List<MovementType> Operations { get; set; }
    public Dictionary<Attrib, double> Stats { get; set; }
    public List<int> RequiredBuildings { get; set; }
    public List<OutpostType> RequiredOutposts { get; set; }
    public List<int> RequiredCards { get; set; }

    public UnitDefinition() {
      Operations = new List<MovementType>();
      Stats = new Dictionary<Attrib, double>();
      RequiredBuildings = new List<int>();
      RequiredOutposts = new List<OutpostType>();
      RequiredCards = new List<int>();
    }

    public double this[Attrib attribute] {
      get {
        // Falls back to XAttrib.Default for any attribute missing from Stats, so sparse stat
        // tables still answer every lookup.
        return Stats.ContainsKey(attribute) ? Stats[attribute] : XAttrib.Default(attribute);
      }
    }
  }
}
