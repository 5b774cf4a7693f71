/*
 * Serialized shape of one building type, whose stats arrive as a list; ExtractDefinition turns it
 * into the BuildingDefinition that BuildingRules stores. The constructor starts every collection
 * empty.
 */
using Prosper.Attributes;
using Prosper.Attributes.Effects;
using System.Collections.Generic;
using System.Linq;

namespace Starborne.GameRules.Structures {
  public class BuildingTypeDefinition {

    // json
    public int Id { get; set; }
    public string StringId { get; set; }
    public int VisualId { get; set; }
    public int SlotReservation { get; set; }

    public string Name { get; set; }
    public BuildingRole Role { get; set; }
    public int Tier { get; set; }
    public int Column { get; set; }
    public int Parent { get; set; }
    public bool Unique { get; set; }

    public int NormalCap { get; set; }
    public int CapitalCap { get; set; }

    public List<BuildingRequirement> Required { get; set; }
    public List<int> RequiredCards { get; set; }

    /// <summary>
    /// Kept as a list here; ExtractDefinition keys it by each entry's TargetAttribute.
    /// </summary>
    public List<ScalingAttribute> Stats { get; set; }
    public List<LevelledEffect> Effects { get; set; }
    public List<LevelledEffect> YieldEffects { get; set; }


    // constructor (initializing all collections and dictionaries for now)
    public BuildingTypeDefinition() {
      Required = new List<BuildingRequirement>();
      RequiredCards = new List<int>();
      Stats = new List<ScalingAttribute>();
      Effects = new List<LevelledEffect>();
      YieldEffects = new List<LevelledEffect>();
    }

    /// <summary>
    /// Copies the scalar fields and hands over the Required, RequiredCards, Effects and
    /// YieldEffects lists by reference, so both objects share them; Stats is re-indexed by
    /// TargetAttribute, and two stats with the same attribute make ToDictionary throw.
    /// </summary>
    public BuildingDefinition ExtractDefinition() {
      return new BuildingDefinition {
        // json
        Id = Id,
        StringId = StringId,
        VisualId = VisualId,
        SlotReservation = SlotReservation,
        Name = Name,
        Role = Role,
        Tier = Tier,
        Column = Column,
        Parent = Parent,
        Unique = Unique,
        NormalCap = NormalCap,
        CapitalCap = CapitalCap,

        Required = Required,
        RequiredCards = RequiredCards,

        Effects = Effects,
        Stats = Stats.ToDictionary(s => s.TargetAttribute, s => s),

        YieldEffects = YieldEffects,
      };
    }
  }
}
