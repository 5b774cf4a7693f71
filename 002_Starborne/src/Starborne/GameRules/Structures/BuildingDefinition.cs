using Prosper;
using Prosper.Attributes;
using Prosper.Attributes.Effects;
using Prosper.Board;
using System.Collections.Generic;
using System.Linq;

namespace Starborne.GameRules.Structures {
  /// <summary>
  /// Building definition keyed by Id, with stats scaled by level and effects cached per level.
  /// </summary>
  public class BuildingDefinition {

    // json
    public int Id { get; set; }
    public string StringId { get; set; }
    public int VisualId { get; set; }
    public int SlotReservation { get; set; }

    public string Name { get; set; }
    public BuildingRole Role { get; set; }
    public EffectTarget TargetType {
      // Derived from Role on every read, not stored.
      get { return Role.AsTargetType(); }
    }
    public int Tier { get; set; }
    public int Column { get; set; }
    public int Parent { get; set; }
    public bool Unique { get; set; }

    public int NormalCap { get; set; }
    public int CapitalCap { get; set; }

    public List<BuildingRequirement> Required { get; set; }
    public List<int> RequiredCards { get; set; }

    public Dictionary<Attrib, ScalingAttribute> Stats { get; set; }
    public List<LevelledEffect> Effects { get; set; }
    public List<LevelledEffect> YieldEffects { get; set; }
    #region Non-Serial data

    /// <summary>
    /// Empties the per-level effect cache so the next GetEffects rebuilds from the current Effects
    /// list.
    /// </summary>
    public void ClearCache() {
      _effectCache.Clear();
    }

    private Dictionary<int, List<Effect>> _effectCache = new Dictionary<int, List<Effect>>();

    #endregion

    // constructor (initializing all collections and dictionaries for now)
    public BuildingDefinition() {
      Required = new List<BuildingRequirement>();
      RequiredCards = new List<int>();

      Stats = new Dictionary<Attrib, ScalingAttribute>();
      Effects = new List<LevelledEffect>();
      YieldEffects = new List<LevelledEffect>();
    }

    
    /// <summary>
    /// Attributes absent from Stats return the attribute default rather than zero.
    /// </summary>
    public double GetAttribute(Attrib attribute, int atLevel) {
      return Stats.ContainsKey(attribute) ? Stats[attribute].GetValueAt(atLevel) : XAttrib.Default(attribute);
    }

    /// <summary>
    /// Returns a list of effects with their non-yield-specific effects applied.
    /// </summary>
    /// <param name="atlevel">Building level for which to retrieve the effects</param>
    /// <returns>Effects if yield-specific values are no value is pending.</returns>
    public IEnumerable<Effect> GetDefinedEffects(int atlevel) {
      // Builds a fresh list each call, unlike GetEffects which reuses the cached one.
      return Effects.Select(e => e.toEffect(atlevel)).ToList();
    }

    /// <summary>
    /// Proper effect loading for BuildingNode. Will cache yield-less results.
    /// </summary>
    /// <param name="atLevel">Building level for which to retrieve the effects</param>
    public IEnumerable<Effect> GetEffects(int atLevel) {
      // First request for a level builds and stores the list; later calls return the same list
      // instance, so changes to Effects after that are not seen until ClearCache.
      if (!_effectCache.ContainsKey(atLevel)) {
        _effectCache.Add(atLevel, Effects.Select((e) => e.toEffect(atLevel)).ToList());
      }
      return _effectCache[atLevel];
    }

    /// <summary>
    /// Not cached: each yield effect is scaled by the harvest's base modifier for its target
    /// attribute, so results depend on value.
    /// </summary>
    public IEnumerable<Effect> GetYieldEffects(int atLevel, HarvestValue value) {
      foreach (var lEffect in YieldEffects) {
        yield return lEffect.toEffect(atLevel, value.GetBaseModifier(lEffect.TargetAttribute));
      }
    }
  }
}
