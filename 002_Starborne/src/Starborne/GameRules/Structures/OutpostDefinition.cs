/*
 * Describes one outpost type with level-scaled stats, effects and per-level upgrade recipes.
 * Attribute values and effect lists are computed on first request for a level and kept in
 * per-instance caches, with GetEffects drawing on GetAttribute, so later changes to Stats or
 * Effects do not reach levels already cached.
 */
using Prosper;
using Prosper.Attributes;
using Prosper.Attributes.Effects;
using Prosper.Attributes.Materials;
using Prosper.Entities.Outposts;
using System.Collections.Generic;
using System.Linq;

namespace Starborne.GameRules.Structures {
  public class OutpostDefinition {
    public OutpostType Type { get; set; }
    public Attrib CountAttribute { get; set; }
    public string Name { get; set; }
    public string StringId { get; set; }
    public int VisualId { get; set; }
    public bool Unique { get; set; }
    public int Tier { get; set; }

    public List<BuildingRequirement> RequiredBuildings { get; set; }
    public List<ScalingAttribute> Stats { get; set; }
    public List<LevelledEffect> Effects { get; set; }

    public Recipe[] Recipes { get; set; }

    #region Non-Serial Data

    private Dictionary<int, Dictionary<Attrib, double>> _attributeCache = new Dictionary<int, Dictionary<Attrib, double>>();
    private Dictionary<int, List<Effect>> _effectsCache = new Dictionary<int, List<Effect>>();

    #endregion

    #region Non-Serial Access Functions

    public double GetAttribute(Attrib attribute, int atLevel) {
      if (!_attributeCache.ContainsKey(atLevel)) {
        _attributeCache.Add(atLevel, new Dictionary<Attrib, double>());
      }
      if (!_attributeCache[atLevel].ContainsKey(attribute)) {
        // Sums every stat targeting the attribute, so an attribute with no stat comes out as 0.
        _attributeCache[atLevel][attribute] = Stats.Where(s => s.TargetAttribute == attribute).Sum(s => s.GetValueAt(atLevel));
      }
      return _attributeCache[atLevel][attribute];
    }

    #endregion

    #region Effects

    public IEnumerable<Effect> GetEffects(int atLevel) {
      if (!_effectsCache.ContainsKey(atLevel)) {
        _effectsCache.Add(atLevel, Effects.Select(e => e.toEffect(atLevel)).ToList());
        // Adds a local station-only modifier carrying this level's OP_PROD_SPG value alongside the
        // listed effects.
        _effectsCache[atLevel].Add(new Effect { Target = EffectTarget.StationOnly, TargetAttribute = Attrib.OP_PROD_SPG, Modifier = GetAttribute(Attrib.OP_PROD_SPG, atLevel), Type = EffectType.Modifier, Range = EffectRange.Local });
      }

      return _effectsCache[atLevel];
    }

    #endregion

    /// <summary>
    /// Clamps the level into 1..5 before indexing, e.g. level 0 reads Recipes[0] and level 8 reads
    /// Recipes[4], so level 5 and above need five recipes.
    /// </summary>
    public Recipe GetUpgradeRecipeAtLevel(int level) {
      if (level <= 0) {
        level = 1;
      }

      if (level > 5) {
        level = 5;
      }

      return Recipes[level - 1];
    }
  }
}
