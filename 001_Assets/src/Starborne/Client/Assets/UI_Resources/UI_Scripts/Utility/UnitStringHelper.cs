/*
 * Builds two parallel rich-text columns of unit stats: labels and values. Every row writes exactly
 * one line to each builder, so line n of Labels matches line n of Values. The fleet overload
 * starts with an Experience row, then lists each FleetAttributes entry with its count-scaled value
 * and, for non-constant attributes, its base and modified base values. The shipyard overloads list
 * ShipyardAttributes for a unit built from a type, a station and a count. Both attribute lists are
 * set in the inspector, and context-menu commands copy one list onto the other.
 */
using System.Linq;
using System.Text;
using Assets.UI_Resources.UI_Scripts.Handlers;
using Assets.UI_Resources.UI_Scripts.Utility;
using Prosper;
using Prosper.Attributes;
using Prosper.Entities.Stations;
using Starborne.Commons.GamePieces.Units;
using UnityEngine;


namespace Starborne.Client.Assets.UI_Resources.UI_Scripts.Utility {
    /// <summary>
    /// Pairs the label column with its matching value column.
    /// </summary>
    public class UnitStatStringContainer {
        public string Labels { get; set; }
        public string Values { get; set; }
    }

    public class UnitStringHelper : SingletonMonoBehaviour<UnitStringHelper> {
        public Attrib[] ShipyardAttributes;
        public Attrib[] FleetAttributes;

        #region Custom Editor Functions

        [ContextMenu("Set all to use shipyard attribs")]
        public void SetAllToShipyardValues() {
            // ToArray copies the list, so later edits to one list do not change the other.
            FleetAttributes = ShipyardAttributes.ToArray();
        }

        [ContextMenu("Set all to use fleet attribs")]
        public void SetAllToFleetValues() {
            ShipyardAttributes = FleetAttributes.ToArray();
        }

        #endregion
        public UnitStatStringContainer GetAttributeStatsStrings(Fleet fleet) {
            var labels = new StringBuilder();
            var values = new StringBuilder();

            labels.AppendLine("<style=\"primary\">Experience</style>");
            // The zero-based level term is shown plus one; for example, LevelTerm 2 reads "Level
            // 3". The rank name is indexed by Level.
            values.AppendLine($"<b>Level {(int) fleet.LevelTerm + 1}</b> ({GenericNames.Ranks[fleet.Level]})");

            var unitAttribHelper = new UnitAttributeHelper<Fleet>(fleet);

            foreach (Attrib attrib in FleetAttributes) {

                double baseValue = fleet.BaseStats[attrib];
                // Applies the fleet's total modifier for this attribute to the base value.
                double modifiedBaseStats = fleet.Stats.GetModifier(attrib).GetTotalModifier(baseValue);
                double modifiedCountValue = unitAttribHelper[attrib];
                AttributeDefinition attributeDef = GameAttributes.GetDefinition(attrib);
                // Attributes whose base and scaled values are both zero are skipped, but
                // constant-type attributes are always listed.
                if (baseValue == 0 && modifiedCountValue == 0 && attributeDef.Type != AttributeType.Constant) {
                    continue;
                }
                labels.AppendLine(UI_LinkFormatHelper.GetAttributeTooltipString(attrib));
                // The value is drawn in red when the attribute depends on supply and the fleet's
                // station is out of supply.
                bool useErrorColors = XAttrib.IsSupplyDependent(attrib) && fleet.Station.IsOutOfSupply;
                var extraText = attributeDef.Type != AttributeType.Constant ? " ({1} + {2})" : string.Empty;
                // Doubled braces leave literal {0}, {1} and {2} placeholders for string.Format. A
                // non-constant attribute reads "scaled (base + modified base)".
                var regularValue = $"<b>{{0}}</b>{extraText}";
                var redValue = $"<b><color=\"red\">{{0}}</color></b>{extraText}";
                values.AppendLine(string.Format(useErrorColors ? redValue : regularValue,
                    XAttribClient.DisplayValue(attrib, modifiedCountValue),
                    XAttribClient.DisplayValue(attrib, baseValue),
                    XAttribClient.DisplayValue(attrib, modifiedBaseStats)));
            }
            return new UnitStatStringContainer() {
                Labels = labels.ToString(),
                Values = values.ToString()
            };
        }

        public UnitStatStringContainer GetAttributeStatsStrings(Station station, UnitType type, int count = 1) {
            // Builds a Unit of the given type and count at the station so its stats can be listed.
            Unit unit = new Unit(type, station, count);
            return GetAttributeStatsStrings(unit);
        }

        public UnitStatStringContainer GetAttributeStatsStrings(Unit unit) {
            var labels = new StringBuilder();
            var values = new StringBuilder();

            var unitAttribHelper = new UnitAttributeHelper<Unit>(unit);
            foreach (Attrib attrib in ShipyardAttributes) {
                // The primary harvesting attribute is always left out of the shipyard list.
                if (attrib == Attrib.HARVESTING_PRIM) {
                    continue;
                }

                double baseValue = unit.Stats[attrib];
                double modifiedCountValue = unitAttribHelper[attrib];
                AttributeDefinition attributeDef = GameAttributes.GetDefinition(attrib);
                if (baseValue == 0 && modifiedCountValue == 0 && attributeDef.Type != AttributeType.Constant) {
                    continue;
                }
                labels.AppendLine(UI_LinkFormatHelper.GetAttributeTooltipString(attrib));
                // Append without a newline; both branches below finish the line, which keeps the
                // values aligned with the labels.
                values.Append($"<b>{XAttribClient.DisplayValue(attrib, modifiedCountValue)}</b>");

                // The unscaled value is added in parentheses only when the count is positive and
                // scaling changed the value. For example, a count-affected stat of 10 with count 3
                // reads "30 (10)".
                if (unit.Count > 0 && modifiedCountValue != baseValue) {
                    values.AppendLine($" <b>({XAttribClient.DisplayValue(attrib, baseValue)})</b>");
                }
                else {
                    values.AppendLine();
                }
            }

            return new UnitStatStringContainer() {
                Labels = labels.ToString(),
                Values = values.ToString()
            };
        }
    }
}
