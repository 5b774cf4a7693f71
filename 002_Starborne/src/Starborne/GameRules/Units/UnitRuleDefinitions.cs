/*
 * Serialized unit rule set; the UnitRules constructor copies it, keying Units by Type and
 * CardSlotConfiguration by each slot's Index, and GetLevelThreshold reads
 * FleetExperienceLevelThresholds by level index.
 */
using Prosper.Attributes.Effects;
using Starborne.Commons.Events;
using System.Collections.Generic;
using Starborne.Shared.Commons.Attributes.Cards.Slots;

namespace Starborne.GameRules.Units {
  public class UnitRuleDefinitions {
    public double CostModifier { get; set; }
    public double ProductionTimeModifier { get; set; }
    public double MoveSpeedModifier { get; set; }

    public int[] FleetExperienceLevelThresholds { get; set; }

    public List<MovementType> StandardOperations { get; set; }
    public List<UnitDefinition> Units { get; set; }
    public List<LevelledEffect> StatProgression { get; set; }

    public ICardSlot[] CardSlotConfiguration { get; set; }
  }
}
