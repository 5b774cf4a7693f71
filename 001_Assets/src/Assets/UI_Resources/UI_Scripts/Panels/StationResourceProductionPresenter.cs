/*
 * Keeps a current Station and writes its stored amounts, resource cap and hourly production into a
 * StationResourceProductionPanel. It also installs tooltip callbacks that break each resource's
 * production down by source. The station comes from Setup or, when _dependsOnSelection is set,
 * from the board's cell selection while the component is enabled. UpdateResources and every
 * tooltip read _activeStation at the moment they run and do nothing, or return an empty string,
 * while it is null.
 */
using Prosper.UI;
using System;
using System.Text;
using Assets.UI_Resources.UI_Scripts;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Utility;
using Prosper.Entities.Stations;
using Prosper.Board;
using Starborne.Commons.Attributes.Calculators;
using Prosper;
using Starborne.GameRules.Structures;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class StationResourceProductionPresenter : Presenter<StationResourceProductionPanel>
    {
        /// <summary>
        /// The station shown by the panel; null means there is nothing to show.
        /// </summary>
        private Station _activeStation;
        /// <summary>
        /// When true, the active station follows the board's cell selection while this component is
        /// enabled; when false, only Setup sets it.
        /// </summary>
        public bool _dependsOnSelection;

        protected void OnEnable()
        {
            // Subscribes to selection changes and applies the current selection at once, so the
            // active station matches the board as soon as the panel is enabled.
            if (_dependsOnSelection)
            {
                CellSelector.CellDeselected += CellSelector_CellDeselected;
                CellSelector.CellSelected += CellSelector_CellSelected;

                CellSelector_CellSelected(CellSelector.SelectedCell);
            }
        }

        protected void OnDisable()
        {
            // Mirrors the check in OnEnable, so _dependsOnSelection must not change while the
            // component is enabled, or the handlers would stay subscribed after it is disabled.
            if (_dependsOnSelection)
            {
                CellSelector.CellDeselected -= CellSelector_CellDeselected;
                CellSelector.CellSelected -= CellSelector_CellSelected;
            }
        }

        /// <summary>
        /// Writes the labels once for the new station, then installs the tooltip callbacks.
        /// AssignToolTips runs only from here, so a presenter driven only by selection gets no
        /// tooltip callbacks from this class until Setup is called.
        /// </summary>
        public void Setup(Station station)
        {
            _activeStation = station;

            UpdateResources();

            AssignToolTips();
        }

        /// <summary>
        /// Installs one Updater per resource tooltip. Each lambda reads _activeStation when it is
        /// invoked, not when it is assigned, so later Setup or selection changes appear in the next
        /// tooltip without reassigning it.
        /// </summary>
        private void AssignToolTips()
        {
            View.LaborTooltip.Updater = () =>
            {
                var sb = new StringBuilder();

                if (_activeStation == null)
                    return string.Empty;

                // A new calculator is built on every invocation, so the breakdown reflects the
                // station's state at that moment.
                StationResourceCalculator calculator = new StationResourceCalculator(_activeStation);

                // Labor is tracked in the Deuterium fields. conversion is the amount StationRules
                // gives for this station's level and capital status, and it is listed on its own
                // Station line.
                double conversion = StationRules.GetAttribute(Attrib.ConvertsDeuteriumFromLabor, _activeStation.Level, _activeStation.IsCapital);

                DynamicResource localProduction = calculator.LocalProduction;
                DynamicResource refineryProduction = calculator.RefineryProduction;
                DynamicResource outpostProduction = calculator.OutpostProduction;
                DynamicResource totalProduction = calculator.TotalProduction;

                DynamicResource totalWithoutConversion = calculator.TotalProductionWithoutLaborConversionModifier;
                // otherModifiers is whatever the total without conversion holds beyond the three
                // listed sources, and conversionModifiers is what the labor-conversion modifier
                // adds on top. Example: local 100, refinery 50, outpost 30, total without
                // conversion 200 and total 230 give other 20 and converted 30.
                DynamicResource otherModifiers = totalWithoutConversion - (localProduction + refineryProduction + outpostProduction);
                DynamicResource conversionModifiers = totalProduction - totalWithoutConversion;

                // The station's conversion amount is taken out of the refinery figure after
                // otherModifiers is computed, so it is listed once under Station instead of inside
                // Refineries; with conversion 20, the refinery line in the example drops from 50
                // to 30.
                refineryProduction.Deuterium -= conversion;

                sb.AppendLine(UI_Manager.Primary(Extensions.ToTitleCase(Extensions.Loc("global_labor", false))));

                // Source lines appear only for positive values and are rounded to whole numbers by
                // F0; zero or negative amounts are left out.
                if (conversion > 0)
                    sb.AppendLine(Extensions.ToTitleCase(Extensions.Loc("global_station", false)) + ": " + conversion.ToString("F0"));

                if (localProduction.Deuterium > 0)
                    sb.AppendLine("Harvest: " + localProduction.Deuterium.ToString("F0"));

                if (refineryProduction.Deuterium > 0)
                    sb.AppendLine(Extensions.ToTitleCase(Extensions.Loc("global_refineries", false)) + ": " + refineryProduction.Deuterium.ToString("F0"));

                if (outpostProduction.Deuterium > 0)
                    sb.AppendLine(Extensions.ToTitleCase(Extensions.Loc("global_outposts", false)) + ": " + outpostProduction.Deuterium.ToString("F0"));

                if (otherModifiers.Deuterium > 0)
                    sb.AppendLine(Extensions.ToTitleCase(Extensions.Loc("resources_tooltip_other", false)) + ": " + otherModifiers.Deuterium.ToString("F0"));

                // The converted line uses integer truncation and also appears for negative values:
                // -12.8 shows as -12, while 0.7 truncates to 0 and is hidden.
                if ((int)conversionModifiers.Deuterium != 0)
                    sb.AppendLine(Extensions.ToTitleCase(Extensions.Loc("resources_tooltip_converted", false)) + ": " + (int)conversionModifiers.Deuterium);

                return sb.ToString();
            };

            // The metal, gas and crystal tooltips follow the same steps as the labor one, using
            // the Metals, Gases and Crystals fields and their own conversion attribute.
            View.MetalTooltip.Updater = () =>
            {
                var sb = new StringBuilder();

                if (_activeStation == null)
                    return string.Empty;

                StationResourceCalculator calculator = new StationResourceCalculator(_activeStation);

                double conversion = StationRules.GetAttribute(Attrib.ConvertsMetalsFromLabor, _activeStation.Level, _activeStation.IsCapital);

                DynamicResource localProduction = calculator.LocalProduction;
                DynamicResource refineryProduction = calculator.RefineryProduction;
                DynamicResource outpostProduction = calculator.OutpostProduction;
                DynamicResource totalProduction = calculator.TotalProduction;

                DynamicResource totalWithoutConversion = calculator.TotalProductionWithoutLaborConversionModifier;
                DynamicResource otherModifiers = totalWithoutConversion - (localProduction + refineryProduction + outpostProduction);
                DynamicResource conversionModifiers = totalProduction - totalWithoutConversion;

                refineryProduction.Metals -= conversion;

                sb.AppendLine(UI_Manager.Primary(Extensions.ToTitleCase(Extensions.Loc("global_metal", false))));

                if (conversion > 0)
                    sb.AppendLine(Extensions.ToTitleCase(Extensions.Loc("global_station", false)) + ": " + conversion.ToString("F0"));

                if (localProduction.Metals > 0)
                    sb.AppendLine("Harvest: " + localProduction.Metals.ToString("F0"));

                if (refineryProduction.Metals > 0)
                    sb.AppendLine(Extensions.ToTitleCase(Extensions.Loc("global_refineries", false)) + ": " + refineryProduction.Metals.ToString("F0"));

                if (outpostProduction.Metals > 0)
                    sb.AppendLine(Extensions.ToTitleCase(Extensions.Loc("global_outposts", false)) + ": " + outpostProduction.Metals.ToString("F0"));

                if (otherModifiers.Metals > 0)
                    sb.AppendLine(Extensions.ToTitleCase(Extensions.Loc("resources_tooltip_other", false)) + ": " + otherModifiers.Metals.ToString("F0"));

                if ((int)conversionModifiers.Metals != 0)
                    sb.AppendLine(Extensions.ToTitleCase(Extensions.Loc("resources_tooltip_converted", false)) + ": " + (int)conversionModifiers.Metals);

                return sb.ToString();
            };

            View.GasTooltip.Updater = () =>
            {
                var sb = new StringBuilder();

                if (_activeStation == null)
                    return string.Empty;

                StationResourceCalculator calculator = new StationResourceCalculator(_activeStation);

                double conversion = StationRules.GetAttribute(Attrib.ConvertsGasesFromLabor, _activeStation.Level, _activeStation.IsCapital);

                DynamicResource localProduction = calculator.LocalProduction;
                DynamicResource refineryProduction = calculator.RefineryProduction;
                DynamicResource outpostProduction = calculator.OutpostProduction;
                DynamicResource totalProduction = calculator.TotalProduction;

                DynamicResource totalWithoutConversion = calculator.TotalProductionWithoutLaborConversionModifier;
                DynamicResource otherModifiers = totalWithoutConversion - (localProduction + refineryProduction + outpostProduction);
                DynamicResource conversionModifiers = totalProduction - totalWithoutConversion;

                refineryProduction.Gases -= conversion;

                sb.AppendLine(UI_Manager.Primary(Extensions.ToTitleCase(Extensions.Loc("global_gas", false))));

                if (conversion > 0)
                    sb.AppendLine(Extensions.ToTitleCase(Extensions.Loc("global_station", false)) + ": " + conversion.ToString("F0"));

                if (localProduction.Gases > 0)
                    sb.AppendLine("Harvest: " + localProduction.Gases.ToString("F0"));

                if (refineryProduction.Gases > 0)
                    sb.AppendLine(Extensions.ToTitleCase(Extensions.Loc("global_refineries", false)) + ": " + refineryProduction.Gases.ToString("F0"));

                if (outpostProduction.Gases > 0)
                    sb.AppendLine(Extensions.ToTitleCase(Extensions.Loc("global_outposts", false)) + ": " + outpostProduction.Gases.ToString("F0"));

                if (otherModifiers.Gases > 0)
                    sb.AppendLine(Extensions.ToTitleCase(Extensions.Loc("resources_tooltip_other", false)) + ": " + otherModifiers.Gases.ToString("F0"));

                if ((int)conversionModifiers.Gases != 0)
                    sb.AppendLine(Extensions.ToTitleCase(Extensions.Loc("resources_tooltip_converted", false)) + ": " + (int)conversionModifiers.Gases);

                return sb.ToString();
            };

            View.CrystalTooltip.Updater = () =>
            {
                var sb = new StringBuilder();

                if (_activeStation == null)
                    return string.Empty;

                StationResourceCalculator calculator = new StationResourceCalculator(_activeStation);

                double conversion = StationRules.GetAttribute(Attrib.ConvertsCrystalsFromLabor, _activeStation.Level, _activeStation.IsCapital);

                DynamicResource localProduction = calculator.LocalProduction;
                DynamicResource refineryProduction = calculator.RefineryProduction;
                DynamicResource outpostProduction = calculator.OutpostProduction;
                DynamicResource totalProduction = calculator.TotalProduction;

                DynamicResource totalWithoutConversion = calculator.TotalProductionWithoutLaborConversionModifier;
                DynamicResource otherModifiers = totalWithoutConversion - (localProduction + refineryProduction + outpostProduction);
                DynamicResource conversionModifiers = totalProduction - totalWithoutConversion;

                refineryProduction.Crystals -= conversion;

                sb.AppendLine(UI_Manager.Primary(Extensions.ToTitleCase(Extensions.Loc("global_crystal", false))));

                if (conversion > 0)
                    sb.AppendLine(Extensions.ToTitleCase(Extensions.Loc("global_station", false)) + ": " + conversion.ToString("F0"));

                if (localProduction.Crystals > 0)
                    sb.AppendLine("Harvest: " + localProduction.Crystals.ToString("F0"));

                if (refineryProduction.Crystals > 0)
                    sb.AppendLine(Extensions.ToTitleCase(Extensions.Loc("global_refineries", false)) + ": " + refineryProduction.Crystals.ToString("F0"));

                if (outpostProduction.Crystals > 0)
                    sb.AppendLine(Extensions.ToTitleCase(Extensions.Loc("global_outposts", false)) + ": " + outpostProduction.Crystals.ToString("F0"));

                if (otherModifiers.Crystals > 0)
                    sb.AppendLine(Extensions.ToTitleCase(Extensions.Loc("resources_tooltip_other", false)) + ": " + otherModifiers.Crystals.ToString("F0"));

                if ((int)conversionModifiers.Crystals != 0)
                    sb.AppendLine(Extensions.ToTitleCase(Extensions.Loc("resources_tooltip_converted", false)) + ": " + (int)conversionModifiers.Crystals);

                return sb.ToString();
            };
        }

        /// <summary>
        /// Refreshes the labels from the active station; with no station it returns at once and
        /// leaves the previous text in place.
        /// </summary>
        public void UpdateResources()
        {
            if (_activeStation == null)
                return;

            // Stored amounts are floored, so 123.9 is shown as 123.
            View.ResourceCap.text = Math.Floor(_activeStation.ResourceCap).ToString();
            View.Labor.text = UI_Manager.Monospace(Math.Floor(_activeStation.CurrentDeuterium).ToString(), 2.1f);
            View.Metals.text = UI_Manager.Monospace(Math.Floor(_activeStation.CurrentResources.Metals).ToString(), 2.1f);
            View.Gas.text = UI_Manager.Monospace(Math.Floor(_activeStation.CurrentResources.Gases).ToString(), 2.1f);
            View.Crystals.text = UI_Manager.Monospace(Math.Floor(_activeStation.CurrentResources.Crystals).ToString(), 2.1f);

            // The per-hour and total labor fields are optional, so a panel that leaves them
            // unassigned still gets its other labels; a Production.Metals of 45.6 shows as "45
            // P/H".
            if (View.MetalsPerHour != null)
                View.MetalsPerHour.text = Math.Floor(_activeStation.Production.Metals) + " P/H";
            if (View.GasPerHour != null)
                View.GasPerHour.text = Math.Floor(_activeStation.Production.Gases) + " P/H";
            if (View.CrystalsPerHour != null)
                View.CrystalsPerHour.text = Math.Floor(_activeStation.Production.Crystals) + " P/H";

            if (View.TotalLabor != null)
            {
                View.TotalLabor.text = Math.Floor(_activeStation.CurrentResources.Deuterium).ToString();
            }
        }

        private void CellSelector_CellSelected(Cell cell)
        {
            // Only a station owned by Player.Me becomes active; an empty cell or another player's
            // station clears it. Neither selection handler calls UpdateResources, so the labels
            // change only on its next call.
            if (cell.HasStation && cell.Station.Owner == Player.Me)
            {
                _activeStation = cell.Station;
            }
            else
            {
                _activeStation = null;
            }
        }

        private void CellSelector_CellDeselected()
        {
            // With the station cleared, every tooltip returns an empty string and UpdateResources
            // does nothing.
            _activeStation = null;
        }
    }
}
