/*
 * Keeps the active building rule set as a static instance that Initialize replaces wholesale
 * before raising BuildingRulesUpdated. Construction copies the modifiers, converts each
 * BuildingTypeDefinition into a BuildingDefinition keyed by Id, then precomputes each building's
 * transitive required ids and the inverse map of buildings depending on it. Every static lookup
 * except GetTypeIds reads the instance directly, so Initialize must run first.
 */
using Prosper;
using Prosper.Attributes;
using Starborne.Commons.GameRules;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Starborne.GameRules.Structures {
  public class BuildingRules {

    private static BuildingRules _current;

    /// <summary>
    /// Raised after Initialize swaps in a new rule set; ClearRules does not raise it.
    /// </summary>
    public static event Action BuildingRulesUpdated;
    public static BuildingRules Current {
      get {
        return _current;
      }
    }

    /// <summary>
    /// Maps a building id to every building id it requires, directly or through a chain of
    /// requirements.
    /// </summary>
    private readonly Dictionary<int, HashSet<int>> _requirementCache = new Dictionary<int, HashSet<int>>();

    /// <summary>
    /// Inverse of the requirement cache: maps a building id to the ids of buildings whose
    /// requirement chain includes it.
    /// </summary>
    private readonly Dictionary<int, List<int>> _dependencyCache = new Dictionary<int, List<int>>();

    public static void Initialize(IRuleLoader loader) {
      Initialize(loader.GetBuildingRules());
    }
    public static void Initialize(BuildingRuleDefinitions rules) {
      _current = new BuildingRules(rules);
      if (BuildingRulesUpdated != null) {
        BuildingRulesUpdated();
      }
    }

    public static void ClearRules() {
      _current = null;
    }

    public int RootBuildingIndex { get; set; }

    public double DowngradeReturnModifier { get; set; }

    public double BuildingCostModifier { get; set; }

    public Dictionary<int, BuildingDefinition> Definitions { get; set; }

    public BuildingRules() {
      Definitions = new Dictionary<int, BuildingDefinition>();
    }

    public BuildingRules (BuildingRuleDefinitions ruleSet) {
      RootBuildingIndex = ruleSet.RootBuildingIndex;
      DowngradeReturnModifier = ruleSet.DowngradeReturnModifier;
      BuildingCostModifier = ruleSet.BuildingCostModifier;
      Definitions = ruleSet.BuildingTypes.ToDictionary(d => d.Id, d => d.ExtractDefinition());

      //Seed HardCacheMap
      SetupRequirementCache();
      // Must follow the requirement cache, since the dependency cache is built by scanning its
      // sets.
      SetupDependencyCache();
    }

    #region BuildingDefinition Lookup

    public static bool ContainsDefinition(int id) {
      return _current.Definitions.ContainsKey(id);
    }

    public static BuildingDefinition GetDefinition(BuildingType buildingType) {
      return GetDefinition((int) buildingType);
    }

    public static BuildingDefinition GetDefinition(int id) {
      return _current.Definitions.ContainsKey(id) ? _current.Definitions[(int) id] : null;
    }

    public static IEnumerable<int> GetTypeIds() {
      // Empty when no rule set is loaded, so callers can enumerate before Initialize.
      return _current == null ? new int[0] : _current.Definitions.Keys;
    }

    public static IEnumerable<BuildingDefinition> GetDefinitions() {
      return _current.Definitions.Values;
    }

    #endregion

    #region Data Processing Caches

    public static bool IsAffectedBy(int buildingId, int otherBuildingId) {
      return IsAffectedBy(GetDefinition(buildingId), GetDefinition(otherBuildingId));
    }

    public static bool IsAffectedBy(BuildingDefinition definition, BuildingDefinition otherDefinition) {
      // True when the other building appears anywhere in the definition's requirement chain; e.g.
      // A requires B and B requires C, so IsAffectedBy(A, C) is true and IsAffectedBy(C, A) is
      // false.
      return _current._requirementCache[definition.Id].Contains(otherDefinition.Id);
    }

    public static IEnumerable<int> GetDependentBuildingIds(BuildingDefinition definition) {
      return _current._dependencyCache[definition.Id];
    }

    private void SetupDependencyCache() {
      foreach (BuildingDefinition building in Definitions.Values) {
        _dependencyCache.Add(building.Id, new List<int>());
        foreach (var pair in _requirementCache) {
          if (pair.Value.Contains(building.Id)) {
            _dependencyCache[building.Id].Add(pair.Key);
          }
        }
      }
    }

    private void SetupRequirementCache() {
      foreach (BuildingDefinition building in Definitions.Values) {
        SetupRequirementsForBuilding(building);
      }
    }

    private void SetupRequirementsForBuilding(BuildingDefinition definition) {
      if (_requirementCache.ContainsKey(definition.Id)) {
        return;
      }
      _requirementCache.Add(definition.Id, new HashSet<int>(GetAllBuildingsAffected(definition)));
    }

    private IEnumerable<int> GetAllBuildingsAffected(BuildingDefinition definition) {
      List<int> affectedBuildings = new List<int>();
      foreach (BuildingRequirement requirement in definition.Required) {
        affectedBuildings.Add(requirement.Id);
        BuildingDefinition building = Definitions[requirement.Id];
        // Recurses into the required building, so every id in a requirement must be a key of
        // Definitions or the indexer throws.
        affectedBuildings.AddRange(GetAllBuildingsAffected(building));
      }
      return affectedBuildings.Distinct();
    }
    #endregion
  }
}
