/*
 * Builds the tooltip text that lists a hex cell's resource yields. Setup stores the cell position,
 * initializes the widget, and then fills the tooltip body from the cell's harvest value. ToString
 * writes one entry for each resource whose yield is positive, in the order liquid, metal, gas,
 * crystal. Each entry pairs a quality word with the raw number, and the caller's separator goes
 * between entries.
 */
using Assets.Code.Components.Interface;
using Assets.UI_Resources.UI_Scripts.Handlers;
using Assets.UI_Resources.UI_Scripts.Panels;
using Prosper;
using Prosper.Board;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Code.Components.Interface {
    public class CellResourcePresenter : Presenter<CellResourceWidget> {
        private const string _liquidString = "Liquid: {0} ({1})";
        private const string _metalString = "Metal: {0} ({1})";
        private const string _gasString = "Gas: {0} ({1})";
        private const string _crystalString = "Crystal: {0} ({1})";
        private HexIndex _hexIndex;
        /// <summary>
        /// Quality words are indexed by the rounded yield minus one, so they cover rounded yields 1
        /// through 7. For example, 2.6 rounds to 3, which is index 2, "Average"; 6 is index 5,
        /// "Rich".
        /// </summary>
        private readonly string[] _stringValues = { "Poor", "Poor", "Average", "Average", "Average", "Rich", "Rich" };

        public void Setup(HexIndex position) {
            _hexIndex = position;
            // View.Init has to run first because the widget creates its ToolTip there;
            // PopulateTooltip writes into View.ToolTip.Body.
            View.Init();
            PopulateTooltip();
        }

        private void PopulateTooltip() {
            View.ToolTip.Body.text = ToString(Cell.At(_hexIndex).GetHarvestValue(), "\n");
        }

        private string ToString(HarvestValue harvestValue, string separator) {
            // A cell with no values gets the word "None" rather than an empty tooltip.
            if (harvestValue.GetValueCount() == 0) {
                return "None";
            }

            var stringBuilder = new StringBuilder();
            // count records whether an entry has already been written, so a separator is added
            // only between entries and never before the first. Crystal comes last, so it does not
            // increment count.
            int count = 0;
            if (harvestValue.LQ > 0) {
                // For example, LQ = 6 rounds to 6, index 5, giving "Liquid: Rich (6)".
                stringBuilder.AppendFormat(_liquidString, _stringValues[Mathf.RoundToInt((float)harvestValue.LQ) - 1],
                    harvestValue.LQ);
                count++;
            }
            if (harvestValue.MR > 0) {
                if (count > 0) {
                    stringBuilder.Append(separator);
                }
                stringBuilder.AppendFormat(_metalString, _stringValues[Mathf.RoundToInt((float)harvestValue.MR) - 1],
                    harvestValue.MR);
                count++;
            }
            if (harvestValue.GR > 0) {
                if (count > 0) {
                    stringBuilder.Append(separator);
                }
                stringBuilder.AppendFormat(_gasString, _stringValues[Mathf.RoundToInt((float)harvestValue.GR) - 1],
                    harvestValue.GR);
                count++;
            }
            if (harvestValue.CR > 0) {
                if (count > 0) {
                    stringBuilder.Append(separator);
                }
                stringBuilder.AppendFormat(_crystalString, _stringValues[Mathf.RoundToInt((float)harvestValue.CR) - 1],
                    harvestValue.CR);
            }
            return stringBuilder.ToString();
        }

    }
}
