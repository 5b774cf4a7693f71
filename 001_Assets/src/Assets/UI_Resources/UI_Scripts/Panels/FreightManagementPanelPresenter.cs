/*
 * Drives the freight panel's two subpanels: a transfer form that moves metal, gas and crystal
 * between the player's stations, and an exchange form that trades one resource for another at one
 * station. Setup picks the origin station and opens subpanel 0, and ToggleSubpanel runs the setup
 * for whichever subpanel is shown. Each UI input handler writes to the shared origin, destination
 * and trader-card fields, then recomputes labels, slider limits and button states from them. Both
 * forms fill their origin dropdown through the same index-to-station map. Requests go out through
 * NetworkRelay, and the form is then reset.
 */
using Prosper;
using Prosper.Attributes;
using Prosper.Attributes.Cards;
using Prosper.Localization;
using Prosper.UI;
using Starborne.Client.Handlers;
using Starborne.Commons.Events;
using Starborne.Commons.Events.Movers;
using Starborne.Commons.Networking;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static TMPro.TMP_Dropdown;
using static UnityEngine.UI.Slider;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    using Controls;
    using Prosper.Attributes.Effects;
    using Prosper.Attributes.Effects.Context;
    using Station = Prosper.Entities.Stations.Station;
    using UnitOperationContext = Prosper.Attributes.Effects.Context.UnitOperationContext;

    public class FreightManagementPanelPresenter : Presenter<FreightManagementPanel>
    {
        /// <summary>
        /// Maps each origin dropdown index to its station. The transfer and exchange subpanels both
        /// rebuild it, so it always matches the origin dropdown set up last.
        /// </summary>
        private readonly Dictionary<int, Station> _fromOptions = new Dictionary<int, Station>();
        /// <summary>
        /// Maps each destination dropdown index to its station; it never holds the current origin
        /// station.
        /// </summary>
        private readonly Dictionary<int, Station> _toOptions = new Dictionary<int, Station>();
        /// <summary>
        /// The order matters: the sell and buy dropdown indexes are cast straight to ResourceType,
        /// so each option's position has to line up with the enum.
        /// </summary>
        private readonly List<OptionData> _resourcesOptions = new List<OptionData>(new List<OptionData>
        {
             new OptionData("Metal"),
             new OptionData("Gas"),
             new OptionData("Crystal")
        });

        private Station _fromStation;
        private Station _transfertToStation;
        /// <summary>
        /// How many sold units buy one unit: 1 with a trader card, otherwise the origin station's
        /// Trading_Ratio stat.
        /// </summary>
        private double _ratio;
        private Card _selectedTraderCard;

        public FreightManagementPanelPresenter() { }

        /// <summary>
        /// With no station given, this falls back to the selected cell's station, or to the empire
        /// capital if that is null. It then always opens the transfer subpanel.
        /// </summary>
        public void Setup(Station fromStation = null)
        {
            _fromStation = fromStation;

            if (ReferenceEquals(fromStation, null))
            {
                _fromStation = (CellSelector.SelectedCell.Station ?? Player.Me.Empire.Capital);
            }

            View.SubpanelToggles[0].isOn = true;
            ToggleSubpanel(0);
        }

        public void SetTraderCard(Card card)
        {
            _selectedTraderCard = card;

            // With no card, the slot shows a transparent sprite and the remove button is hidden.
            if (_selectedTraderCard == null)
            {
                View.TraderCardImage.sprite = UIImageHandler.Instance.GenericTransparentSprite;
                View.RemoveTraderButton.gameObject.SetActive(false);
            }
            else
            {
                // The card-type background shows until the artwork callback swaps in the card's
                // own image.
                View.TraderCardImage.sprite = UIImageHandler.Instance.GetCardTypeBackground(_selectedTraderCard.Type);
                UIImageHandler.Instance.GetCardArtwork(_selectedTraderCard.ImageID, (sprite) =>
                {
                    View.TraderCardImage.sprite = sprite;
                });
                View.RemoveTraderButton.gameObject.SetActive(true);
            }
        }

        private void SetupTransferPanel()
        {
            // The origin dropdown is rebuilt to select the current origin. InputTransferOrigin
            // then rebuilds the destination side and recomputes limits for that origin.
            InitializeStation(_fromOptions, View.DropdownFrom, _fromStation, null);
            ResetTransferFields();
            InputTransferOrigin(View.DropdownFrom.value);
        }

        private void SetupExchangePanel()
        {
            InitializeStation(_fromOptions, View.ExchangeFromDropdown, this._fromStation, null);
            View.SellDropdown.options = _resourcesOptions;
            View.BuyDropdown.options = _resourcesOptions;
            // Sell starts on index 0 and buy on index 1, so the two never start out equal.
            View.SellDropdown.value = 0;
            View.BuyDropdown.value = 1;
            SetTraderCard(_selectedTraderCard);
            OnExchangeConfigChanged();
        }

        /// <summary>
        /// Rebuilds a dropdown and its index map from the stations the player's empire rules:
        /// capital first, then by ascending Id, leaving out stationToExclude. For example, capital
        /// A (Id 5) and stations B (Id 2) and C (Id 9), excluding B and selecting C, gives A at 0
        /// and C at 1, with 1 selected. If stationToSelect is not in the list, index 0 is selected.
        /// The dropdown can be used only when it has two or more options.
        /// </summary>
        private static void InitializeStation(Dictionary<int, Station> optionDict, TMP_Dropdown dropdown, Station stationToSelect, Station stationToExclude)
        {
            optionDict.Clear();
            dropdown.ClearOptions();

            // A station that is both selected and excluded could not be shown as selected, so this
            // is refused. Two nulls are allowed.
            if (stationToSelect != null && stationToSelect == stationToExclude)
            {
                throw new ArgumentException("Tried to select AND exclude the same station from the same dropdown.");
            }

            var sortedStations = StationHandler.Instance.GetRuledBy(Player.Me.Empire.Id)
                                .OrderByDescending(s => s.IsCapital)
                                .ThenBy(s => s.Id)
                                .Where(s => s != stationToExclude);

            var dropdownOptions = new List<OptionData>();
            var selectedIndex = 0;
            var optionIndex = 0;
            foreach (var station in sortedStations)
            {
                var option = new OptionData(station.Name);
                optionDict.Add(optionIndex, station);
                dropdownOptions.Add(option);

                if (station == stationToSelect) selectedIndex = optionIndex;
                optionIndex++;
            }

            dropdown.interactable = optionDict.Count > 1;
            dropdown.AddOptions(dropdownOptions);
            dropdown.value = selectedIndex;
            dropdown.RefreshShownValue();
        }

        /// <summary>
        /// Recomputes the whole exchange view from the origin station, the sell and buy types, the
        /// slider value and the trader card. The slider value is the amount sold.
        /// </summary>
        private void OnExchangeConfigChanged()
        {
            var currentRes = _fromStation.CurrentResources;
            var affectedRes = this.GetExchangeResources();

            // The origin label shows the station's resources, followed by their values after the
            // trade the slider currently describes.
            SetupStationInformation(_fromStation, View.ExchangeFromLabel, _fromOptions.Count == 0,
                affectedRes, null);

            var sellType = (ResourceType)View.SellDropdown.value;
            var buyType = (ResourceType)View.BuyDropdown.value;

            // The ratio must be updated before the limits and labels below use it.
            UpdateExchangeRatio();

            double sellResources = currentRes[sellType];

            double maxTraderCardResources = sellResources;
            // A trader card replaces the cap set by the sell stock with the sum of its
            // Max_Trade_Amount_For_Free effects. The smaller of the two is then used.
            if (_selectedTraderCard != null)
            {
                maxTraderCardResources = (int)_selectedTraderCard.Effects.Where(e => e.TargetAttribute == Attrib.Max_Trade_Amount_For_Free).Sum(e => e.Modifier);
            }

            int maxTradeAmount = (int)Math.Floor(sellResources > maxTraderCardResources ? maxTraderCardResources : sellResources);
            // This stops the bought amount from overflowing the station's cap. Example: 500 of the
            // sold resource, ratio 3, cap 1000 and 900 of the bought resource gives floor(100 * 3)
            // = 300. Selling 300 buys floor(300 / 3) = 100, which exactly fills the free space.
            var maxBuyAmount = Math.Min(maxTradeAmount, (int)Math.Floor((_fromStation.ResourceCap - currentRes[buyType]) * _ratio));

            var sellIcon = UI_Manager.ResIcon(sellType);
            var buyIcon = UI_Manager.ResIcon(buyType);

            View.ExchangeSliderLabels[0].text = 0.ToString();
            // The middle label reads "sold to bought", using the slider value rounded up and the
            // same value converted through AmountByRatio.
            View.ExchangeSliderLabels[1].text = $"{sellIcon} {UI_Manager.Monospace(Mathf.Ceil(View.AmountSlider.value).ToString(), 2.5f)} to {buyIcon} {UI_Manager.Monospace(AmountByRatio(View.AmountSlider.value).ToString(), 2.5f)}";
            View.ExchangeSliderLabels[2].text = maxBuyAmount.ToString();
            View.AmountSlider.minValue = 0;
            View.AmountSlider.maxValue = maxBuyAmount;

            // The scroll views inside each dropdown are reset to their bottom position; the true
            // argument also finds them while they are inactive.
            View.ExchangeFromDropdown.GetComponentInChildren<ScrollRect>(true).verticalNormalizedPosition = 0;
            View.SellDropdown.GetComponentInChildren<ScrollRect>(true).verticalNormalizedPosition = 0;
            View.BuyDropdown.GetComponentInChildren<ScrollRect>(true).verticalNormalizedPosition = 0;

            // The ratio is shown floored, so a ratio of 2.7 reads as "2 to 1". The card's maximum
            // line appears only while a card is selected.
            View.ExchangeRatioLabel.text = $"Current Ratio :  { (int)Math.Floor(this._ratio) } to 1\n{ (this._selectedTraderCard == null ? string.Empty : $"<size=-2>max: {maxTraderCardResources}</size>")}";
            View.ExchangeSliderMainLabel.text = sellIcon;
        }

        private void UpdateExchangeRatio()
        {
            if (_selectedTraderCard != null)
            {
                _ratio = 1;
            }
            else
            {
                _ratio = this._fromStation.Stats[Attrib.Trading_Ratio];
            }
        }

        /// <summary>
        /// The inputs and sliders are set back to zero and to whole-number steps, so the amounts
        /// read later are integers. This also turns the inputs back on.
        /// </summary>
        private void ResetTransferFields()
        {
            View.MetalInput.text = "0";
            View.GasInput.text = "0";
            View.CrystalInput.text = "0";

            View.MetalSlider.value = 0;
            View.GasSlider.value = 0;
            View.CrystalSlider.value = 0;

            View.MetalSlider.wholeNumbers = true;
            View.GasSlider.wholeNumbers = true;
            View.CrystalSlider.wholeNumbers = true;

            SetInputInteractability(true);
        }

        /// <summary>
        /// The slider's three labels show the minimum, the current value rounded up and the
        /// maximum. The slider's range is then clamped to match.
        /// </summary>
        private static void SetInputRestrictions(Slider slider, TextMeshProUGUI[] labels, int min, int max)
        {
            labels[0].text = min.ToString();
            labels[1].text = Mathf.Ceil(slider.value).ToString();
            labels[2].text = max.ToString();

            slider.minValue = min;
            slider.maxValue = max;
        }

        private static void SetInputRestrictions(TMP_InputField inputField, int min, int max)
        {
            // The field must carry a TMP_InputNumberRestriction component, which holds the typed
            // value's bounds.
            TMP_InputNumberRestriction numRestriction = inputField.GetComponent<TMP_InputNumberRestriction>();
            numRestriction.MinimumValue = min;
            numRestriction.MaximumValue = max;
        }

        private void SetupOriginInformation()
        {
            // The amounts are negated so the origin station's after-transfer values show a drop.
            var res = this.GetResourcesToSend() * -1;
            SetupStationInformation(_fromStation, View.FromStationInformation, _fromOptions.Count == 0, res, () => SetInputInteractability(false));
        }

        private void SetupDestinationInformation()
        {
            var res = this.GetResourcesToSend();
            SetupStationInformation(_transfertToStation, View.ToStationInformation, _toOptions.Count == 0, res, () => SetInputInteractability(false));
        }

        /// <summary>
        /// When no stations are available, this shows a build-more message and runs actionIfInvalid
        /// in place of the resource lines. It returns before station is read, so station may then
        /// be null. Otherwise it writes one line each for metal, gas and crystal.
        /// </summary>
        private static void SetupStationInformation(Station station, TextMeshProUGUI informationText, bool noStations, DynamicResource transfer, Action actionIfInvalid)
        {
            if (noStations)
            {
                informationText.text = "Build more stations in order to use your freighters.";
                actionIfInvalid?.Invoke();
                return;
            }

            StringBuilder sb = new StringBuilder();

            var currentRes = station.CurrentResources;
            var resCap = Math.Floor(station.ResourceCap);

            sb.AppendLine(Format(ResourceType.Metals, currentRes.Metals, transfer.Metals, resCap, ((int)currentRes.Metals < resCap)));
            sb.AppendLine(Format(ResourceType.Gases, currentRes.Gases, transfer.Gases, resCap, ((int)currentRes.Gases < resCap)));
            sb.AppendLine(Format(ResourceType.Crystals, currentRes.Crystals, transfer.Crystals, resCap, ((int)currentRes.Crystals < resCap)));

            informationText.text = sb.ToString();
        }

        /// <summary>
        /// Example: res 950.7, transfer -200 and cap 1000 gives "950 (750) / 1000" in the secondary
        /// style. A zero transfer leaves out the bracketed value. When underCap is false, the cap
        /// part uses the negative style and "(MAX)" is added.
        /// </summary>
        private static string Format(ResourceType type, double res, double transfer, double resourceCap, bool underCap)
        {
            string resIcon = UI_Manager.ResIcon(type);
            string resStat = UI_Manager.Monospace(Math.Floor(res).ToString(), 2.5f);

            //Display resource count after transfer, if any
            string transferFinal = !transfer.Equals(0d) ? " (" + UI_Manager.Monospace(Math.Floor(res + transfer).ToString(), 2.5f) + ")" : string.Empty;
            string capStyle = !underCap ? "<style=\"negative\">" : "<style=\"secondary\">";

            return resIcon + $"{resStat + transferFinal} <size=10>{capStyle}/ {resourceCap}{(!underCap ? " (MAX)" : string.Empty)}</color></size>";
        }
        private void SetInputInteractability(bool interactable)
        {
            View.MetalInput.interactable = interactable;
            View.GasInput.interactable = interactable;
            View.CrystalInput.interactable = interactable;

            View.MetalSlider.interactable = interactable;
            View.GasSlider.interactable = interactable;
            View.CrystalSlider.interactable = interactable;
        }

        private DynamicResource GetResourcesToSend()
        {
            // Up-cast to double for calculations.
            return new DynamicResource(0, View.MetalSlider.value, View.GasSlider.value, View.CrystalSlider.value);
        }

        /// <summary>
        /// The delta is negative for the sold type and positive for the bought type at the current
        /// ratio. Every other type gets 0. Example: selling 300 at ratio 3 gives -300 and +100.
        /// </summary>
        private DynamicResource GetExchangeResources()
        {
            DynamicResource resourceDelta = new DynamicResource();
            var amount = this.View.AmountSlider.value;
            var sellIndex = this.View.SellDropdown.value;
            var buyIndex = this.View.BuyDropdown.value;

            for (var i = 0; i < 4; i++)
            {
                ResourceType resourceType = (ResourceType)i;
                if (sellIndex == i)
                    resourceDelta[resourceType] = -1 * amount;
                else if (buyIndex == i)
                    resourceDelta[resourceType] = this.AmountByRatio(amount);
                else
                    resourceDelta[resourceType] = 0;
            }

            return resourceDelta;
        }

        /// <summary>
        /// The result is floored, so part of a unit is lost: 10 at ratio 3 gives 3.
        /// </summary>
        private double AmountByRatio(double amount)
        {
            return Math.Floor(amount / this._ratio);
        }

        private void UpdateTransferInformation()
        {
            // Guard clause: returns if there are no freighters available.
            if (Player.Me.Empire.FreightersAvailable < 1)
            {
                View.FreighterInformation.text = "No freighters available.";
                return;
            }

            // The freighter stats come from the origin station. The text has three lines: ships
            // needed over ships available, freight chosen over total capacity, then travel time.
            var freighterStats = GetFreighterStats();
            StringBuilder builder = new StringBuilder();

            double resourcesToSend;

            var transfer = GetResourcesToSend();
            resourcesToSend = transfer.Total;

            double capacityPerShip = freighterStats.GetAttribute(Attrib.Freight_Capacity);
            double maxCapacity = freighterStats.GetAttribute(Attrib.Freight_Capacity) * Player.Me.Empire.FreightersAvailable;
            // Ships are rounded up: 2500 freight with 1000 capacity per ship needs 3.
            int shipsToUse = (int)Math.Ceiling((resourcesToSend / capacityPerShip));

            //FormattedNumericText style in TMP
            builder.AppendLine(string.Format(UI_Manager.Monospace("{0}/{1}", 2.5f), shipsToUse, Player.Me.Empire.FreightersAvailable));
            builder.AppendLine(string.Format(UI_Manager.Monospace("{0}/{1}", 2.5f), resourcesToSend, (maxCapacity)));

            // With no destination, the built text is thrown away. The inputs are disabled and each
            // of the three lines shows a dash.
            if (_transfertToStation == null)
            {
                SetInputInteractability(false);
                View.FreighterInformation.text = "-\n-\n-";
                return;
            }

            double distance = this._fromStation.Position.DistanceTo(this._transfertToStation.Position);
            double speed = freighterStats.GetAttribute(Attrib.Speed);
            // Travel time is distance divided by the freighter Speed stat, taken as hours.
            string time = DravaRix.XTimeSpan.ToStringAsTime(TimeSpan.FromHours(distance / speed));
            //FormattedTime style in TMP
            builder.AppendLine(UI_Manager.Monospace(time, 2.2f));

            View.FreighterInformation.text = builder.ToString();
        }

        private void UpdateTransferLimits()
        {
            // With no origin, every limit falls to 0. Capacity is also 0 when no freighters are
            // available.
            DynamicResource fromResources = DynamicResource.None;
            double maxCapacity = 0;
            StatCollection freightStats = null;

            if (_fromStation != null)
            {
                freightStats = GetFreighterStats();
                fromResources = _fromStation.CurrentResources;
                if (Player.Me.Empire.FreightersAvailable > 0)
                {
                    maxCapacity = freightStats.GetAttribute(Attrib.Freight_Capacity) * Player.Me.Empire.FreightersAvailable;
                }
            }

            // get values and set text
            var resourceToSend = GetResourcesToSend();
            int maxCapacityInt = (int)maxCapacity;
            // Each resource's limit is its stock at the origin, but no more than the freight left
            // once ExceptMetals/ExceptGases/ExceptCrystals of the current selection is taken out.
            // Example: capacity 1000, 300 gas and 200 crystal chosen, 800 metal in stock gives a
            // metal limit of clamp(800, 0, 500) = 500.
            int metalMax = Mathf.Clamp((int)Math.Floor(fromResources.Metals), 0, (int)(maxCapacityInt - resourceToSend.ExceptMetals.Total));

            int gasMax = Mathf.Clamp((int)Math.Floor(fromResources.Gases), 0, (int)(maxCapacityInt - resourceToSend.ExceptGases.Total));

            int crystalMax = Mathf.Clamp((int)Math.Floor(fromResources.Crystals), 0, (int)(maxCapacityInt - resourceToSend.ExceptCrystals.Total));


            // set maximum interval of sliders and input field
            // set left, middle, and right side of slider labels
            // set button
            SetInputRestrictions(View.MetalInput, 0, (int)metalMax);
            SetInputRestrictions(View.GasInput, 0, (int)gasMax);
            SetInputRestrictions(View.CrystalInput, 0, (int)crystalMax);
            SetInputRestrictions(View.MetalSlider, View.MetalTransferLabels, 0, (int)metalMax);
            SetInputRestrictions(View.GasSlider, View.GasTransferLabels, 0, (int)gasMax);
            SetInputRestrictions(View.CrystalSlider, View.CrystalTransferLabels, 0, (int)crystalMax);
            // Sending is possible only when something is chosen and there is freighter capacity.
            View.SendButton.interactable = resourceToSend.Total > 0 && maxCapacityInt != 0;
        }

        /// <summary>
        /// Freighter stats start from the origin garrison's freighter unit. The station's
        /// Self-range effects for the freight panel apply on top, with all available freighters as
        /// the context count. These stats supply Freight_Capacity and Speed.
        /// </summary>
        private StatCollection GetFreighterStats()
        {
            int freighterCount = Player.Me.Empire.FreightersAvailable;
            UnitOperationContext context = new UnitOperationContext
            {
                UnitType = UnitType.Freighter,
                Count = freighterCount,
                MovementType = MovementType.Freight
            };

            StatCollection stats = new StatCollection
            {
                Context = context,
                BaseValues = _fromStation.Garrison.GetUnit(UnitType.Freighter).Stats,
                Effects = _fromStation.GetEffectsAtRange(EffectRange.Self, EffectTarget.Freightmgmt_Panel)
            };

            return stats;
        }

        /// <summary>
        /// Steps through the player's stations relative to the current origin and wraps at both
        /// ends. Mathf.Repeat turns index 0 with an offset of -1 among 4 stations into 3. The
        /// origin must be in the list, or this throws.
        /// </summary>
        private Station GetStation(int indexOffset)
        {
            var stationData = Player.Me.Stations.ToList();

            var startIndex = stationData.IndexOf(_fromStation);
            if (startIndex == -1) throw new IndexOutOfRangeException();

            return (stationData[Mathf.RoundToInt(Mathf.Repeat(startIndex + indexOffset, stationData.Count))]);
        }

        public void InputNextStation()
        {
            _fromStation = GetStation(1);
            CellSelector.DeselectCell();
            // The map selection and the camera follow the new origin. ToggleSubpanel(-1) then
            // rebuilds whichever subpanel is open.
            CellSelector.SelectCell(_fromStation.Cell);
            SingletonMonoBehaviour<RtsCameraControl>.Instance.GoToStation(_fromStation);
            ToggleSubpanel(-1);
        }

        public void InputPreviousStation()
        {
            _fromStation = GetStation(-1);
            CellSelector.DeselectCell();
            CellSelector.SelectCell(_fromStation.Cell);
            SingletonMonoBehaviour<RtsCameraControl>.Instance.GoToStation(_fromStation);
            ToggleSubpanel(-1);
        }

        /// <summary>
        /// With -1, the subpanel that is already active is kept; if both are active, 1 wins. If
        /// neither is active, index stays -1: every subpanel is hidden and no setup runs.
        /// </summary>
        public void ToggleSubpanel(int index = -1)
        {
            if (index == -1)
            {
                if (View.Subpanels[0].activeSelf)
                {
                    index = 0;
                }
                if (View.Subpanels[1].activeSelf)
                {
                    index = 1;
                }
            }

            for (byte i = 0; i < View.Subpanels.Length; i++)
            {
                bool activeState = index == i;
                View.Subpanels[i].SetActive(activeState);
            }

            switch (index)
            {
                case 0:
                    SetupTransferPanel();
                    break;
                case 1:
                    SetupExchangePanel();
                    break;
                default:
                    break;
            }
        }

        public void InputTransferOrigin(int index)
        {
            this._fromStation = _fromOptions[index];
            // The destination list is rebuilt only when there is no destination yet, or when it
            // still contains the new origin. Otherwise the current destination choice is kept.
            if (this._transfertToStation == null || this._toOptions.Values.Contains(_fromStation))
            {
                //Re-initialize the "to-be" dropdown to ensure that a station is not selected for transfer to itself
                InitializeStation(this._toOptions, View.DropdownTo, null, _fromStation);
            }
            // The destination is set again from the dropdown's current value, so it always points
            // at a station other than the origin.
            this.InputTransferDestination(View.DropdownTo.value);

            SetupOriginInformation();
            ResetTransferFields();

            UpdateTransferLimits();
            // This runs after the fields are reset, so ships and capacity are computed for zero
            // freight. It also turns the inputs off again if there is no destination.
            UpdateTransferInformation();
            View.DropdownFrom.GetComponentInChildren<ScrollRect>(true).verticalNormalizedPosition = 0;
            View.DropdownTo.GetComponentInChildren<ScrollRect>(true).verticalNormalizedPosition = 0;
        }

        public void InputTransferDestination(int index)
        {
            // With no destination options, the previous destination is kept, and the next call
            // shows the build-more message.
            if (this._toOptions.Count > 0)
            {
                this._transfertToStation = _toOptions[index];
            }

            SetupDestinationInformation();
            ResetTransferFields();
            UpdateTransferLimits();
        }

        /// <summary>
        /// Limits come first so the slider ranges are clamped before the summaries read the slider
        /// values.
        /// </summary>
        public void InputTransferAmounts()
        {
            UpdateTransferLimits();
            UpdateTransferInformation();
            SetupOriginInformation();
            SetupDestinationInformation();
        }

        public void InputTransferRequest()
        {
            var resourcesMoved = GetResourcesToSend();
            if (Math.Abs(resourcesMoved.Total) < 0)
            {
                throw new System.InvalidOperationException("Should not be able to press the send button if resources to send is a total of Zero");
            }

            // The movement is checked locally, and the operation is sent only if it is Valid. On
            // success, the form is reset and the panel closed. Otherwise the result is only
            // logged.
            var movement = Freight.Create(_fromStation, _transfertToStation, resourcesMoved);

            var validity = movement.IsValid();
            if (validity == MovementValidity.Valid)
            {
                // The request holds both positions, the resources and an empty Formation, so only
                // freight moves.
                NetworkRelay.SendOperation(OperationCode.Create, new ParameterPair(ParameterCode.PositionFrom, _fromStation.Position), new ParameterPair(ParameterCode.PositionTo, _transfertToStation.Position), new ParameterPair(ParameterCode.Resources, resourcesMoved), new ParameterPair(ParameterCode.Units, new Formation()));
                ResetTransferFields();
                UI_PanelManager.Instance.Dismiss<FreightManagementPanel>();
            }
            else
            {
                Debug.Log("Movement failed: " + validity);
            }
        }

        public void InputExchangeOrigin(int index)
        {
            this._fromStation = _fromOptions[index];
            // The slider is zeroed because its maximum depends on the origin's stock and cap.
            View.AmountSlider.value = 0;

            this.OnExchangeConfigChanged();
        }

        public void InputExchangeSellType()
        {
            // prevent selecting same dropdown values
            if (View.SellDropdown.value == View.BuyDropdown.value)
            {
                // If the new sell type equals the buy type, buy moves to the next option and
                // wraps: sell 2 and buy 2 becomes buy 0.
                View.BuyDropdown.value = (View.BuyDropdown.value + 1) % _resourcesOptions.Count;
            }
            View.AmountSlider.value = 0;

            this.OnExchangeConfigChanged();
        }

        public void InputExchangeBuyType()
        {
            // prevent selecting same dropdown values
            if (View.SellDropdown.value == View.BuyDropdown.value)
            {
                // The same collision rule as for selling, applied to the sell dropdown this time.
                View.SellDropdown.value = (View.SellDropdown.value + 1) % _resourcesOptions.Count;
            }
            View.AmountSlider.value = 0;

            this.OnExchangeConfigChanged();
        }

        public void InputAssignTraderCard()
        {
            SelectCardDialog dialog = UI_PanelManager.Instance.Show<SelectCardDialog>();
            // The first callback builds the dialog's text from the highlighted card. The second,
            // on confirmation, assigns the card and recomputes the exchange.
            dialog.SetupTraderCards(this._fromStation, () =>
            {
                if (dialog.TotalCardCount == 0)
                {
                    return $"You have no {CardCategory.Trader} cards.";
                }

                if (dialog.SelectedCardSlot == null || dialog.SelectedCardSlot.CardItem == null)
                {
                    return $"Select a card.";
                }

                Card card = dialog.SelectedCardSlot.CardItem.Card;

                // This is the same sum of Max_Trade_Amount_For_Free effects that caps the trade in
                // OnExchangeConfigChanged. The 1:1 rate matches the ratio UpdateExchangeRatio sets
                // for a card.
                double maxAmount = card.Effects.Where(e => e.TargetAttribute == Attrib.Max_Trade_Amount_For_Free).Sum(e => e.Modifier);
                double ratio = 1;

                return $"{Localize.Card(card).Name} allows you to trade a maximum of {maxAmount} for a resource at a {ratio}:{1} exchange rate. The {CardCategory.Trader} will no longer be available after they have been used.";

            }, () =>
            {
                // Confirming with no card highlighted leaves the current card as it is.
                if (dialog.SelectedCardSlot == null || dialog.SelectedCardSlot.CardItem == null)
                {
                    return;
                }

                this.SetTraderCard(dialog.SelectedCardSlot.CardItem.Card);
                this.OnExchangeConfigChanged();
            });
        }

        public void InputRemoveTraderCard()
        {
            this.SetTraderCard(null);
        }

        public void InputExchangeAmount()
        {
            this.OnExchangeConfigChanged();
        }

        public void InputExchangeRequest()
        {
            // guard clause: do nothing if selected amount is zero
            if (View.AmountSlider.value <= 0)
            {
                return;
            }

            var sellType = (ResourceType)View.SellDropdown.value;
            var buyType = (ResourceType)View.BuyDropdown.value;

            NetworkRelay.SendOperation(OperationCode.ExchangeResources,
                new ParameterPair(ParameterCode.StationID, _fromStation.Id),
                new ParameterPair(ParameterCode.SellResources, sellType),
                new ParameterPair(ParameterCode.GetResources, buyType),
                new ParameterPair(ParameterCode.TradeAmount, (double)View.AmountSlider.value),
                new ParameterPair(ParameterCode.CardId, _selectedTraderCard == null ? -1 : _selectedTraderCard.ID)
            );

            // The card is cleared after each trade request, so the next trade uses the station
            // ratio unless a card is assigned again.
            _selectedTraderCard = null;
            this.SetTraderCard(null);
            View.AmountSlider.value = 0;

            OnExchangeConfigChanged();
        }

        /// <summary>
        /// Whenever this runs while the view is toggled on, the exchange view is rebuilt. Slider
        /// labels and limits then follow slider drags and changes to the station's resources.
        /// </summary>
        private void Update()
        {
            // do not do any logic if actively in the setup logic.
            if (!View.ToggledOn) return;
            OnExchangeConfigChanged();
        }
    }
}
