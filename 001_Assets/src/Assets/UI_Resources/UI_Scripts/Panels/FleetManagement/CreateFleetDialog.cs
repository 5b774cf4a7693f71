/*
 * Runs a dialog where the player picks a supplying station, a producible ship type and a ship
 * count, then sends a CreateFleet request to the server. Setup fills the supplier dropdown, which
 * in turn rebuilds the type dropdown and the info text. Dropdown and slider callbacks rewrite the
 * shared selection fields (_selectedStation, _selectedType, _targetCount) and call
 * SetupStationInfo again, which rebuilds a preview Fleet and refreshes the text, the supply
 * warnings and the slider. Listeners registered in OnEnable refresh the same views when production
 * finishes at the selected station. A successful server response toggles the fleet-creation dialog
 * through the panel manager.
 */
using Assets.Code.Components.Interface;
using ExitGames.Client.Photon;
using Prosper;
using Prosper.Board;
using Prosper.Entities.Stations;
using Prosper.Localization;
using Prosper.UI;
using DravaRix;
using Starborne.Client.Assets.Code.Components.Network;
using Starborne.Client.Handlers;
using Starborne.Commons.Attributes.Cards;
using Starborne.Commons.ClientObjects.Requests;
using Starborne.Commons.Entities;
using Starborne.Commons.GamePieces.Units;
using Starborne.Commons.Networking;
using Starborne.GameRules.Units;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts.Panels.FleetManagement
{
    public class CreateFleetDialog : ViewElementFade
    {
        [Header("Create Fleet Dialog")]
        public GameObject MaxFleetReachedContainer;
        public GameObject OutOfSupplyContainer;
        public TextMeshProUGUI OutOfSupplyLabel;
        public Image OfficerPortrait;
        public TMP_InputField FleetNameField;
        public TMP_Dropdown SupplierDropDown;             
        public TMP_Dropdown TypeDropDown;     
        public Button CancelButton;
        public Button ConfirmButton;
        public TextMeshProUGUI SupplierInfoText;
        
        [Header("Transfer Units")]
        public GameObject TransferUnitsContainer;
        public Slider UnitCountSlider;
        public TextMeshProUGUI UnitCountSliderCurrentLabel;
        public TextMeshProUGUI UnitCountSliderMaxLabel;

        /// <summary>
        /// Maps each supplier dropdown index to the station shown there. It is rebuilt together
        /// with the options so that indexes passed to SupplierDropdownValueChanged line up.
        /// </summary>
        private readonly Dictionary<int, Station> _supplierOptions = new Dictionary<int, Station>();
        private readonly Dictionary<int, UnitType> _typeOptions = new Dictionary<int, UnitType>();
        
        private Station _selectedStation;
        private UnitType _selectedType;

        /// <summary>
        /// Preview fleet with zero units, rebuilt by SetupStationInfo. It is null until
        /// SetupStationInfo gets past its early returns, and MaxAvailableCount reads it.
        /// </summary>
        private Fleet _displayFleet;
        
        private int _targetCount;
        private int _upkeepLimit;
        private int _shipsAvailable;
        
        /// <summary>
        /// Slider upper bound: the smaller of the fleet's ship limit and the ships in the garrison
        /// counterpart plus those already in the preview fleet. For example, MaxCount 20, garrison
        /// 7 and fleet 0 give 7.
        /// </summary>
        private int MaxAvailableCount
        {
            get
            {
                return Mathf.Min((int)_displayFleet.MaxCount, _displayFleet.GarrisonCounterpart.Count + _displayFleet.Count);
            }
        }

        private const string _fleetLimitText = "Ship Limit: ";
        private const string _supplyLimitText = "Supply Limit: ";
        private const string _shipsAvailableText = "Ships Available: ";

        public override void Start()
        {
            // Fleet names are capped at 32 characters.
            FleetNameField.characterLimit = 32;
        }

        public override void OnEnable()
        {
            base.OnEnable();
            
            // Every subscription here is undone in OnDisable, so the handlers run only while the
            // dialog is enabled and are not registered twice.
            NetworkRelay.AddListener(OperationCode.CreateFleet, OnCreateResponse);
            StationHandler.UnitProductionComplete += OnUnitProductionCompleted;
            StationHandler.UnitProductionDelivered += OnUnitProductionPartiallyCompleted;
        }

        public override void OnDisable()
        {
            base.OnDisable();
            
            NetworkRelay.RemoveListener(OperationCode.CreateFleet, OnCreateResponse);
            StationHandler.UnitProductionComplete -= OnUnitProductionCompleted;
            StationHandler.UnitProductionDelivered -= OnUnitProductionPartiallyCompleted;
        }
        
        public void Setup()
        {
            // The max-fleets notice shows whenever the empire cannot assemble more fleets.
            // SetupStationInfo then keeps Confirm disabled for the same reason.
            MaxFleetReachedContainer.SetActive(!Player.Me.Empire.CanAssembleMoreFleets());

            OutOfSupplyContainer.SetActive(false);
            ConfirmButton.interactable = false;
            SupplierInfoText.text = string.Empty;
            FleetNameField.text = string.Empty;
            // The count is reset before the dropdowns are rebuilt, so the info text and the slider
            // start at zero.
            _targetCount = 0;
            
            SetupSupplierDropdown();
            // Runs after the dropdowns so _selectedType is already chosen for the portrait. It
            // also replaces the just-cleared name with a random last name.
            Reload();
        }

        private void UpdateShipTransferValues()
        {
            // Hides the transfer controls when no ship can be moved.
            TransferUnitsContainer.SetActive(MaxAvailableCount > 0);
            // The maximum is set before the value, so the value is checked against the new range.
            UnitCountSlider.maxValue = MaxAvailableCount;
            UnitCountSlider.value = _targetCount;
            UnitCountSliderCurrentLabel.text = _targetCount.ToString();
            UnitCountSliderMaxLabel.text = MaxAvailableCount.ToString();
        }

        private void DisableValueButtons()
        {
        }

        private void SetupSupplierDropdown()
        {
            var selectedCell = CellSelector.SelectedCell;
            var selectedStation = selectedCell.Station;
            
            // The selected map cell's station is preselected only if the local player owns it.
            // Otherwise _selectedStation keeps its earlier value.
            if (selectedStation != null && selectedStation.Owner == PlayerManager.Me)
            {
                _selectedStation = selectedStation;
            }
             
            _supplierOptions.Clear();
            SupplierDropDown.ClearOptions();
                        
            var options = new List<TMP_Dropdown.OptionData>();
            
            var stations = Player.Me.Empire.Stations.ToList();
            int selectedValue = 0;
            int i = 0;
            foreach (var station in stations)
            {
                var option = new TMP_Dropdown.OptionData(station.Name);
                _supplierOptions.Add(i, station);
                // Remembers the index of the station matching _selectedStation. If none matches it
                // stays 0, so the first station is chosen. For example, stations [A, B, C] with B
                // selected give 1.
                selectedValue = station != _selectedStation ? selectedValue : i;
                options.Add(option);
                i++;
            }

            TypeDropDown.interactable = _supplierOptions.Count > 1;
            
            SupplierDropDown.AddOptions(options);
            SupplierDropDown.value = selectedValue;
            // With no stations the dictionary is empty, and this lookup throws
            // KeyNotFoundException.
            _selectedStation = _supplierOptions[selectedValue];
            SupplierDropDown.RefreshShownValue();
            
            // The type dropdown must be rebuilt first because SetupStationInfo reads _typeOptions
            // and _selectedType.
            SetupTypeDropDown(_selectedStation);
            SetupStationInfo(_selectedStation);
        }
        
        private void SetupTypeDropDown(Station station)
        {
            _typeOptions.Clear();
            TypeDropDown.ClearOptions();

            var options = new List<TMP_Dropdown.OptionData>();
            var filled = false;
            // Keeps producible types other than None and Morrigi. Types that _selectedStation can
            // handle come first: true sorts before false in OrderByDescending, and the stable sort
            // keeps enum order within each group.
            var unitTypesOrdered = EnumHelper.GetValues<UnitType>()
                .Where(ut => ut != UnitType.None && UnitRules.GetDefinition(ut).Producible)
                .Where(ut => ut != UnitType.Morrigi)
                .OrderByDescending(x => _selectedStation.CanHandle(x))
                .ToArray();

            for(int i = 0; i < unitTypesOrdered.Length; i++)
            {
                var unitType = unitTypesOrdered[i];
                var count = station.Garrison.GetUnit(unitType).Count;
                _typeOptions.Add(i, unitType);
                // The label shows the class name with the garrison count of that type, for example
                // "ClassName (5)".
                var option = new TMP_Dropdown.OptionData($"{Localize.ShipClass(unitType).ClassName} ({count})");
                options.Add(option);
                filled = true;
            }
            
            // The dropdown is only usable when there are at least two types to choose between.
            TypeDropDown.interactable = filled && _typeOptions.Count > 1;
            
            // With no types the selection becomes None and the dropdown is left empty.
            if (!filled)
            {
                _selectedType = UnitType.None;
                return;
            }
            
            TypeDropDown.AddOptions(options);
            TypeDropDown.value = 0;
            // The first option is selected, which is a type the station can handle if there is
            // one. _targetCount is not reset here.
            _selectedType = _typeOptions[0];
        }
        
        private void SetupStationInfo(Station station)
        {
            // With no types, a message is shown and the method returns early. Confirm,
            // _displayFleet and the slider keep their previous state.
            if (_typeOptions.Count == 0)
            {
                SupplierInfoText.text = "navy_createFleet_noReserve".Loc();
                DisableValueButtons();
                return;
            }
            
            if (_selectedType == UnitType.None)
            {
                SupplierInfoText.text = "navy_createFleet_noType".Loc();
                DisableValueButtons();
                return;
            }

            // A count of 0 still enables Confirm. The fleet-cap check repeats the one in Setup.
            ConfirmButton.interactable =
                _selectedType != UnitType.None && _targetCount >= 0 && Player.Me.Empire.CanAssembleMoreFleets();

            _displayFleet = new Fleet(station, _selectedType, 0, FleetNameField.text);
            _displayFleet.SetCardHolder(new FleetCardContainer(_displayFleet));
            // The number of ships the station's deuterium can support is the floor of current
            // deuterium divided by the upkeep of one unit. For example, 50 deuterium with an
            // upkeep of 4 gives 12.
            _upkeepLimit = (int)System.Math.Floor(station.CurrentDeuterium / _displayFleet.UpkeepIfUnitCount(1));
            
            var sb = new StringBuilder();
            sb.AppendLine($"{"navy_createFleet_targetCount".Loc(true)} {_targetCount}\n");
            sb.AppendLine(_fleetLimitText + _displayFleet.MaxCount);

            sb.AppendLine(_supplyLimitText + (_upkeepLimit));
            
            _shipsAvailable = station.Garrison.GetUnit(_selectedType).Count;

            // Subtracts ships already picked, so 10 in the garrison with a target of 3 shows 7.
            sb.AppendLine(_shipsAvailableText + (_shipsAvailable - _targetCount));

            SupplierInfoText.text = sb.ToString();

            // Hidden first so a warning from an earlier call does not linger.
            OutOfSupplyContainer.SetActive(false);
            if (station.IsOutOfSupply)
            {
                OutOfSupplyLabel.text = "navy_createFleet_isOutOfSupply".Loc();
                OutOfSupplyContainer.SetActive(true);
            }
            else if (station.CurrentDeuterium - _displayFleet.Stats.UpkeepForUnitCount(_targetCount) <= 0d)
            {
                // Warns when deuterium minus the upkeep for the target count is zero or less. For
                // example, 10 deuterium with an upkeep of 10 triggers it.
                OutOfSupplyLabel.text = "navy_createFleet_willGoOutOfSupply".Loc();
                OutOfSupplyContainer.SetActive(true);
            }

            // Runs last so the slider uses the preview fleet just built.
            UpdateShipTransferValues();
        }
        
        public void SupplierDropdownValueChanged(int index)
        {
            // Indexes come from the dropdown. A missing key means the options and the dictionary
            // are out of step.
            if (!_supplierOptions.ContainsKey(index))
            {
                throw new IndexOutOfRangeException("Supplier Dropdown options doesn't match a Station");
            }

            _selectedStation = _supplierOptions[index];
            SetupTypeDropDown(_selectedStation);
            SetupStationInfo(_selectedStation);
        }

        public void TypeSelectionChanged(int index)
        {
            if (!_typeOptions.ContainsKey(index))
            {
                throw new IndexOutOfRangeException("Type Dropdown options doesn't match a Type");
            }

            _selectedType = _typeOptions[index];
            // The previous count belonged to another type's garrison, so it starts over at zero.
            _targetCount = 0;
            SetupStationInfo(_selectedStation);

            // The generic sprite shows until the callback supplies the officer artwork for the new
            // type.
            OfficerPortrait.sprite = UIImageHandler.Instance.GenericSprite;
            UIImageHandler.Instance.GetOfficerArtwork(_selectedType, (Sprite sprite) =>
            {
                OfficerPortrait.sprite = sprite;
            });
        }

        /// <summary>
        /// Float overload for the slider. The cast truncates, so 3.7 becomes 3.
        /// </summary>
        public void SetTargetCount(float value)
        {
            SetTargetCount((int)value);
        }

        private void SetTargetCount(int value)
        {
            // Clamped to the valid range; for example, 12 with a maximum of 7 becomes 7.
            _targetCount = Mathf.Clamp(value, 0, MaxAvailableCount);
            SetupStationInfo(_selectedStation);
        }

        public void Create()
        {
            // string.Empty will be the "null" counterpart because it cannot be passed along (No Params Exception)
            var nameText = FleetNameField.text;

            if (nameText.Length == 0)
            {
                nameText = null;
            }
            
            // Each guard throws instead of sending an incomplete request.
            if (_selectedStation == null)
            {
                throw new NullReferenceException($"Cannot create fleet: No Supplier");
            }
            
            if (_selectedType == UnitType.None)
            {
                throw new NullReferenceException($"Cannot create fleet: No Selected Ship Type");
            }

            if (_targetCount < 0)
            {
                throw new Exception($"Cannot create fleet: Unit Count is Invalid");
            }
            
            // The unit type is sent as a byte, so UnitType values must fit in a byte.
            NetworkRelay.SendOperation(OperationCode.CreateFleet,
                new ParameterPair(ParameterCode.StationId, _selectedStation.Id),
                new ParameterPair(ParameterCode.UnitType, (byte)_selectedType),
                new ParameterPair(ParameterCode.FleetName, nameText),
                new ParameterPair(ParameterCode.UnitCount, _targetCount));
            
            // Confirm stays disabled after sending. Only a successful response closes the dialog;
            // after a failure, Confirm comes back only when SetupStationInfo runs again.
            ConfirmButton.interactable = false;
        }

        public void Reload()
        {
            FleetNameField.text = GenericNames.GetRandomLastName();
            OfficerPortrait.sprite = UIImageHandler.Instance.GenericSprite;
            UIImageHandler.Instance.GetOfficerArtwork(_selectedType, (Sprite sprite) =>
            {
                OfficerPortrait.sprite = sprite;
            });
        }
        
        /// <summary>
        /// A partial delivery is handled like a completion, and the delivered amount is ignored.
        /// </summary>
        private void OnUnitProductionPartiallyCompleted(Station station, UnitProductionRequest production, int amountDelivered)
        {
            OnUnitProductionCompleted(station, production);
        }
        
        private void OnUnitProductionCompleted(Station station, UnitProductionRequest production)
        {
            // Only updates to the selected station trigger a rebuild. The rebuild resets the type
            // to the first option but keeps _targetCount.
            if (station == _selectedStation)
            {
                SetupTypeDropDown(_selectedStation);
                SetupStationInfo(_selectedStation);
            }
        }
        
        private void OnCreateResponse(OperationResponse response)
        {
            // Failed responses are ignored and the dialog stays open.
            if (response.ReturnCode != (short)ReturnCode.Success)
            {
                return;
            }
            
            SingletonMonoBehaviour<UI_PanelManager>.Instance.ToggleFleetCreationDialog();
        }
    }
}
