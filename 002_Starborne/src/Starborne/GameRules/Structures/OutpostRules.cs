/*
 * Keeps the active outpost rule set as a static instance; every Initialize overload ends by
 * replacing it, whether given a loader, raw definitions or a built OutpostRules. Static lookups
 * read Current, so Initialize must run first. Unlike BuildingRules, no event is raised on
 * replacement.
 */
using Prosper.Entities.Outposts;
using Starborne.Commons.GameRules;
using System.Linq;
using System.Collections.Generic;

namespace Starborne.GameRules.Structures {
  public class OutpostRules {
    private static OutpostRules _current;
    public static OutpostRules Current {
      get {
        return _current;
      }
    }

    public int MaxOutpostLevel { get; private set; }

    public double ResourceReclamationScale { get; private set; }

    public int ExpansionPointCost { get; private set; }

    public Dictionary<OutpostType, OutpostDefinition> Definitions { get; private set; }

    public static void Initialize(IRuleLoader loader) {
      Initialize(loader.GetOutpostRules());
    }

    public static void Initialize(OutpostRuleDefinitions rules) {
      Initialize(new OutpostRules(rules));
    }

    public static void Initialize(OutpostRules current) {
      _current = current;
    }

    #region Lookup
    public static OutpostDefinition GetDefinition(OutpostType type) {
      // Returns null for a type with no definition.
      return Current.Definitions.ContainsKey(type) ? Current.Definitions[type] : null;
    }

    public static double GetResourceReclamationScale() {
      return Current.ResourceReclamationScale;
    }

    public static int GetMaxOutpostLevel() {
      return Current.MaxOutpostLevel;
    }
    #endregion

    internal OutpostRules(OutpostRuleDefinitions rules) {
      MaxOutpostLevel = rules.MaxOutpostLevel;
      ResourceReclamationScale = rules.ResourceReclamationScale;
      ExpansionPointCost = rules.ExpansionPointCost;
      // Two definitions sharing a Type make ToDictionary throw, so each outpost type may appear
      // once.
      Definitions = rules.Definitions.ToDictionary(o => o.Type, o => o);
    }
  }
}
