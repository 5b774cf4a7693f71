using System.Linq;
using MongoDB.Bson.Serialization.Attributes;
using Prosper;
using Prosper.Attributes;
using Prosper.Attributes.Effects.Context;

namespace Starborne.Commons.Combat.Units
{
    /// <summary>
    /// A fleet in battle. Its firepower is read with the combat as the fleet's operation, so card
    /// effects bound to raids or assaults count; the cards attached to it are lost with it.
    /// </summary>
    public class FleetCombatUnit : ACombatUnit
    {
        /// <summary>
        /// The attributes whose per-ship value depends on the combat the fleet is in.
        /// </summary>
        private static readonly Attrib[] CombatAttributes =
        {
            Attrib.UNIT_OFFENSE_FIREPOWER,
            Attrib.UNIT_DEFENSIVE_FIREPOWER,
            Attrib.UNIT_CAPITAL_FIREPOWER,
            Attrib.UNIT_SUPPRESSION_FIREPOWER,
            Attrib.UNIT_BOMBARDMENT_FIREPOWER,
            Attrib.UNIT_BOMB
        };

        [BsonElement("_fId")] public override int Id { get; protected set; }

        [BsonElement("_cards")] public int[] AttachedCardIds { get; protected set; }

        protected FleetCombatUnit()
            : base(0, default(UnitType), 0, false)
        { }

        public FleetCombatUnit(Fleet fleet, CombatContext context)
            : base(fleet)
        {
            Id = fleet.Id;
            AttachedCardIds = fleet.AttachedCardsBySlot.Values.Select(card => card.CardId).ToArray();

            var stats = new FleetStats(new FleetContext(fleet) { MovementContext = context });
            foreach (var attribute in CombatAttributes)
            {
                SetBaseAttribute(attribute, stats.GetAttributeWithCount(attribute, 1));
            }
        }

        /// <summary>
        /// A copy of the unit with other damage and suppression totals, as a combat report shows
        /// it at one phase.
        /// </summary>
        public FleetCombatUnit(FleetCombatUnit fleet, double totalDamageReceived, double totalSuppressionReceived)
            : base(fleet, totalDamageReceived, totalSuppressionReceived)
        {
            Id = fleet.Id;
            AttachedCardIds = fleet.AttachedCardIds;
        }
    }
}
