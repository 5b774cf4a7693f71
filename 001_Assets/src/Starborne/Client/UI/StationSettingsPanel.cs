/*
 * Edits one station's settings: the rate at which resource production is converted to labor, the
 * docking restriction, and moving the empire capital there. Display picks the station, then Setup
 * reads the station's current settings into _currentSettings and sets the slider limits from the
 * station's production. Slider changes only update _currentSettings and the labels; the settings
 * are sent to the server by ApplySettings, which runs after a docking restriction is picked.
 * Handlers subscribed while enabled rerun Setup when the displayed station's settings, cards or
 * buildings change, and refresh the capital button when the player's own capital changes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Assets.Code.Components.Interface;
using Assets.UI_Resources.UI_Scripts;
using Prosper.ClientObjects.Requests;
using Prosper.Entities.Empires;
using Prosper.Entities.Stations;
using Starborne.Client.Handlers;
using Starborne.Commons.Entities;
using Starborne.Commons.Networking;
using Starborne.GameRules.Structures;
using Starborne.Players;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Starborne.Client.UI
{
    public class StationSettingsPanel : ViewElementFade
    {
        private const string _chooseDockingRestrictionText = "Choose docking permissions setting";
        [Header("Parameters")]
        public Slider ConversionSlider;
        public TextMeshProUGUI ConversionRatioLabel;
        public TextMeshProUGUI LaborConversionLabel;
        public TextMeshProUGUI ResourceConversionLabel;
        public TextMeshProUGUI RestrictionLabel;
        public GameObject SetCapitalContainer;
        public Button SetCapital;

        private Prosper.Entities.Stations.Station _currentStation;
        private StationSettings _currentSettings;
        /// <summary>
        /// Entries are indexed by the RestrictionType value cast to int, so their order must match
        /// that enum's values.
        /// </summary>
        private readonly List<TMP_Dropdown.OptionData> _restrictionOptions = new List<TMP_Dropdown.OptionData>
        {
            new TMP_Dropdown.OptionData("Anyone can dock here"),
            new TMP_Dropdown.OptionData("Confederacy members"),
            new TMP_Dropdown.OptionData("Alliance members"),
            new TMP_Dropdown.OptionData("Only my fleets can dock here"),
        };

        public override void OnEnable()
        {
            base.OnEnable();
            EmpireHandler.EmpireCapitalChanged += OnEmpireCapitalChanged;
            StationHandler.StationSettingsUpdated += OnStationUpdated;
            StationHandler.StationCardAdded += OnCardUpdated;
            StationHandler.StationCardRemoved += OnCardUpdated;
            StationHandler.StationBuildingsUpdated += OnBuildingsUpdated;
        }

        public override void OnDisable()
        {
            EmpireHandler.EmpireCapitalChanged -= OnEmpireCapitalChanged;
            StationHandler.StationSettingsUpdated -= OnStationUpdated;
            StationHandler.StationCardAdded -= OnCardUpdated;
            StationHandler.StationCardRemoved -= OnCardUpdated;
            StationHandler.StationBuildingsUpdated -= OnBuildingsUpdated;
        }

        public void Display(Prosper.Entities.Stations.Station s = null)
        {
            var selected = Prosper.UI.CellSelector.SelectedCell.Station;
            // An explicit station wins; otherwise the station on the selected cell is used.
            _currentStation = s ?? selected;

            Setup();
            UpdateSetCapitalButton();
        }

        private void UpdateSetCapitalButton()
        {
            if (SetCapital != null)
            {
                // The option is hidden for a station that is already the capital, and for good
                // once the empire has relocated its capital.
                var allowed = !_currentStation.IsCapital && !Prosper.Player.Me.Empire.HasRelocatedCapital;

                SetCapitalContainer.SetActive(allowed);
            }
        }

        public void Setup()
        {
            // Production is taken without the labor conversion modifier, so the limits come from
            // what the station produces before any conversion.
            var calculator =
                new Starborne.Commons.Attributes.Calculators.StationResourceCalculator(
                    _currentStation);
            var totalProduction = calculator.TotalProductionWithoutLaborConversionModifier;
            double lowestResource = totalProduction.LowestResource;
            // The stored rate is lowered to the lowest resource's production; for example, a
            // stored rate of 60 with a lowest resource of 40 gives 40.
            int conversionRate =
                (int) (lowestResource >= _currentStation.ConversionRate
                    ? _currentStation.ConversionRate
                    : lowestResource);
            // Built anew from the station each time, so any slider change not yet sent is replaced
            // by the station's stored values.
            _currentSettings = new StationSettings
            {
                ConversionRate = conversionRate,
                DockingRestriction = _currentStation.DockingRestriction
            };

            // The slider's upper limit is the smaller of the lowest resource's production and the
            // station's MaxConversionRate; for example, 40 and 25 give 25.
            var maxRate = (int) lowestResource;
            if (maxRate > _currentStation.MaxConversionRate)
                maxRate = _currentStation.MaxConversionRate;

            ConversionSlider.minValue = 0;
            ConversionSlider.maxValue = maxRate;
            ConversionSlider.value = conversionRate;

            RefreshConversionLabels();


            if (RestrictionLabel)
            {
                RestrictionLabel.text = _restrictionOptions[(int) _currentSettings.DockingRestriction].text;
            }
        }

        private void RefreshConversionLabels()
        {
            // Labor gained is the rate times the ratio and the resource change is the negated
            // rate; for example, a rate of 10 with a ratio of 3 shows 30 labor and -10 per hour.
            var ratio = _currentStation.ConversionRatio;
            var laborAmount = (_currentSettings.ConversionRate * ratio).ToString();
            var resourceAmount = (-_currentSettings.ConversionRate).ToString();

            // maximum value calc
            var calculator =
            new Starborne.Commons.Attributes.Calculators.StationResourceCalculator(
                    _currentStation);
            var totalProduction = calculator.TotalProductionWithoutLaborConversionModifier;
            int lowestResource = (int)totalProduction.LowestResource;
            // The same limit as the slider maximum in Setup, repeated here for the tooltip: the
            // smaller of MaxConversionRate and the lowest resource's production.
            int maximumRateAmount = _currentStation.MaxConversionRate;
            if (lowestResource < maximumRateAmount)
                maximumRateAmount = lowestResource;
            int maximumLaborAmount = maximumRateAmount * ratio;

            var laborConversionTooltip = "The amount of labor gained from the resource production conversion";
            var resourceConversionTooltip = "The amount deducted from the production of each resource, which is then converted to labor";
            var laborIcon = "<sprite=\"ResIcons\" name=\"Labor\">";
            var resourceIcons = "<sprite=\"ResIcons\" name=\"Metal\"><sprite=\"ResIcons\" name=\"Gas\"><sprite=\"ResIcons\" name=\"Crystal\">";
            // A rate of 0 gets no style, so both labels stay unstyled; otherwise each amount is
            // wrapped in the style PosNeg returns for its sign and closed with a style end tag.
            if (_currentSettings.ConversionRate != 0)
            {
                laborAmount = UI_Manager.PosNeg(_currentSettings.ConversionRate > 0) + laborAmount + "</style>";
                resourceAmount = UI_Manager.PosNeg(_currentSettings.ConversionRate < 0) + resourceAmount + "</style>";
            }
            // The link tag carries the tooltip text, so hovering a label shows its explanation.
            LaborConversionLabel.text = $"<link=\"tooltip({laborConversionTooltip})\">{laborIcon} {laborAmount}</link>";
            ResourceConversionLabel.text = $"<link=\"tooltip({resourceConversionTooltip})\">{resourceAmount}/h {resourceIcons}</link>";

            var tootipString = $"-1 P/H per resource converts to {ratio} labor\n\nMax:\n{-maximumRateAmount} P/H for {maximumLaborAmount} labor"; 
            ConversionRatioLabel.text = $"<link=\"tooltip({tootipString})\">1:{ratio}</link>";
        }

        public void OnLaborManagementChanged(float value)
        {
            // Values whose magnitude exceeds MaxConversionRate are ignored and leave the current
            // rate as it is.
            if (Mathf.Abs(value) > _currentStation.MaxConversionRate)
                return;

            // Compared after truncating to int, so slider moves that stay within the same whole
            // number do nothing.
            if (_currentSettings.ConversionRate == (int) value)
                return;

            var calculator =
                new Starborne.Commons.Attributes.Calculators.StationResourceCalculator(
                    _currentStation);
            double lowestResource = calculator.TotalProductionWithoutLaborConversionModifier.LowestResource;
            // Lowered to the lowest resource's production, then written back to the slider; the
            // later check on the unchanged value makes any repeat call return early.
            _currentSettings.ConversionRate = (int) (lowestResource >= value ? value : lowestResource);
            ConversionSlider.value = _currentSettings.ConversionRate;

            RefreshConversionLabels();
        }

        public void SetDockingPermissions()
        {
            // The dialog opens on the current restriction, and its callback stores the chosen
            // index, updates the label and sends the settings at once.
            UI_PanelManager.Instance.ToggleGenericDropdownDialog().Setup(_restrictionOptions,
                                                                   (int)_currentSettings.DockingRestriction,
                                                                   _chooseDockingRestrictionText,
                                                                   value =>
                                                                   {
                                                                       _currentSettings.DockingRestriction =
                                                                           (RestrictionType)value;
                                                                       RestrictionLabel.text =
                                                                           _restrictionOptions[value].text;
                                                                       ApplySettings();
                                                                   });
        }

        public void OnSetCapitalPressed()
        {
            var dialog = UI_PanelManager.Instance.ToggleGenericDialog();
            var sb = new StringBuilder();

            var capital = Prosper.Player.Me.Empire.Capital;
            var overMaxBuildings = new List<Prosper.GamePieces.Structures.Buildings.Building>();
            // Collects buildings in the current capital whose level exceeds the normal cap for
            // their type; these are listed in the confirmation text.
            var buildings = capital.BuildingHandler.GetBuildings();
            foreach (var building in buildings)
            {
                var definition = BuildingRules.GetDefinition(building.TypeId);
                if (building.Level > definition.NormalCap)
                {
                    overMaxBuildings.Add(building);
                }
            }

            sb.AppendLine("WARNING: Changing your capital station can only be done ONCE during play.\n\n");
            if (overMaxBuildings.Count == 0)
            {
                sb.AppendLine("No buildings in your current capital is above their maximum level for non-capital stations, and will not be negatively affected.");
            }
            else
            {
                sb.AppendLine("Your current capital has buildings that have been upgraded above their maximum level for non-capital stations, and they will be downgraded.");
                foreach (var over in overMaxBuildings)
                {
                    var localized = Prosper.Localization.Localize.Building(over.TypeId);
                    var definition = BuildingRules.GetDefinition(over.TypeId);
                    sb.AppendLine($"{localized.Name} - from Level {over.Level} to {definition.NormalCap}");
                }
            }

            // The capital changes only through the Confirm callback; Cancel does nothing here.
            dialog.Setup(sb.ToString(), "Confirm", "Cancel", ChangeCapital);
        }

        private void ChangeCapital()
        {
            StationHandler.ChangeCapital(_currentStation);
        }

        public void ApplySettings()
        {
            Prosper.NetworkRelay.SendOperation(Prosper.OperationCode.UpdateStationSettings,
                                       new ParameterPair(ParameterCode.StationId, _currentStation.Id),
                                       new ParameterPair(ParameterCode.StationSettings, _currentSettings));
        }

        private void OnEmpireCapitalChanged(Prosper.Entities.Empires.Empire empire)
        {
            // Capital changes in other empires are ignored.
            if (empire.Ruler == Prosper.Player.Me)
            {
                UpdateSetCapitalButton();
            }
        }
        private void OnCardUpdated(Prosper.Entities.Stations.Station station, Prosper.Attributes.Cards.AttachedCard card)
        {
            // Both card added and card removed go through the same station check.
            OnStationUpdated(station);
        }

        private void OnStationUpdated(Prosper.Entities.Stations.Station s)
        {
            // Events for other stations are ignored, and a matching one rebuilds the slider and
            // labels from the station's new values.
            if (s == _currentStation)
            {
                Setup();
            }
        }

        private void OnBuildingsUpdated(Prosper.Entities.Stations.Station s)
        {
            // Buildings can change production, which sets the slider limits, so the panel is
            // rebuilt for the displayed station.
            if (s == _currentStation)
            {
                Setup();
            }
        }
    }
}
