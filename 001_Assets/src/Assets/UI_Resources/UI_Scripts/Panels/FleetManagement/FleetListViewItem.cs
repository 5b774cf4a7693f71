/*
 * Shows one fleet as a list row with a foldable extra panel and a details panel. Initialize stores
 * the fleet, subscribes to the FleetHandler and StationHandler events, and finds the station on
 * the fleet's board cell. It then builds the row cells once from the style's column definitions
 * and fills every label through UpdateItem. Update redraws movement labels and timed-card progress
 * about once a second. User actions such as unit transfer, supplier change, rename, card removal
 * and disband go through NetworkRelay or FleetHandler. OnEnable and OnDisable add and remove the
 * same handlers whenever a fleet is already set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Assets.Code.Components.Interface.Controls.ListView;
using Assets.Code.Components.Interface.ScriptableObjects;
using Assets.UI_Resources.UI_Scripts;
using Assets.UI_Resources.UI_Scripts.Controls;
using Assets.UI_Resources.UI_Scripts.Handlers;
using Assets.UI_Resources.UI_Scripts.Panels;
using Assets.UI_Resources.UI_Scripts.Text;
using DG.Tweening;
using Prosper;
using Prosper.Attributes.Cards;
using Prosper.Entities.Stations;
using Prosper.Localization;
using DravaRix;
using Starborne.Client;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Utility;
using Starborne.Client.Handlers;
using Starborne.Commons.Attributes.Cards;
using Starborne.Commons.GamePieces.Units;
using Starborne.Commons.Networking;
using Starborne.GameRules.Units;
using Starborne.Shared.Commons.Attributes.Cards.Slots;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts.Panels.FleetManagement {
    public class FleetListViewItem : ListViewItem {
        /// <summary>
        /// Station on the board cell at the fleet's position, captured once in Initialize. It is
        /// null when that cell has none, which locks editing, supplier change and disband.
        /// </summary>
        private Station _station;

        //
        // INSPECTOR FIELDS
        //
        #region INSPECTOR FIELDS

        [Header("FleetListViewItem")]
        public RectTransform CellContainer;
        /// <summary>
        /// ExtraContent is the panel opened by the unfold cell. UpdateItem shows either its Locked
        /// or its Unlocked child, depending on ownership and movement.
        /// </summary>
        public GameObject ExtraContent;
        public GameObject ExtraContentLocked;
        public GameObject ExtraContentUnlocked;
        public GameObject DetailsContent;
        public Button SetSupplierButton;

        [Header("Cards")]
        public GameObject CardPrefab;

        [Header("Stats")]
        public TextMeshProUGUI AttributeNamesLabel;
        public TextMeshProUGUI AttributeValuesLabel;

        [Header("Transfer Units")]
        public Slider UnitCountSlider;
        public TextMeshProUGUI UnitCountSliderCurrentLabel;
        public TextMeshProUGUI UnitCountSliderMaxLabel;

        #endregion

        //
        // FIELDS
        //
        #region FIELDS

        private Fleet _fleet;
        private RectTransform _cardContainer;
        /// <summary>
        /// Holds the minis for timed slots only, so UpdateRow can advance their progress each tick.
        /// It is created anew in OnEnable, so it exists before Initialize or UpdateItem touch it.
        /// </summary>
        private List<Card_Mini> _durationCards;

        private Button _unfoldButton;
        private TextMeshProUGUI _locationLabel;
        private TextMeshProUGUI _nameLabel;
        private TextMeshProUGUI _sizeLabel;
        private TextMeshProUGUI _xpLabel;
        private TextMeshProUGUI _supplierLabel;
        private TextMeshProUGUI _etaLabel;
        private TextMeshProUGUI _upkeepLabel;
        private TextMeshProUGUI _typeLabel;

        /// <summary>
        /// Seconds accumulated since the last UpdateRow call, compared against 1.0 in Update.
        /// </summary>
        private float _timeSinceLastUpdate = 0.0f;
        /// <summary>
        /// Fleet size chosen with the slider. UpdateItem resets it to the current count, and
        /// RequestUnitTransfer sends its difference from that count.
        /// </summary>
        private int _targetCount;
        private readonly Vector3 _foldRotation = Vector3.zero;
        /// <summary>
        /// The unfold arrow turns -90 degrees about Z when the extra content is open.
        /// </summary>
        private readonly Vector3 _unfoldRotation = Vector3.forward * (-90f);

        /// <summary>
        /// Set after the first SetupRowCells, so row cells are instantiated only once.
        /// </summary>
        private bool _isSetup;
        private const string _emptyEtaLabel = "N/A";

        public Attrib[] StatsAttributes;

        private bool _extraContentIsToggled;
        private bool _detailsContentIsToggled;
        /// <summary>
        /// Snapshot of the player's stations, taken when the dropdown opens, so the dropdown's
        /// chosen index maps to the same order.
        /// </summary>
        private Station[] _suppliers;
        /// <summary>
        /// The moving state at the last refresh, which lets UpdateRow redraw location and ETA once
        /// more after the fleet stops.
        /// </summary>
        private bool _wasMoving;

        #endregion

        //
        // PROPERTIES
        //
        #region PROPERTIES

        public Fleet Fleet { get { return _fleet; } }

        #endregion

        #region MonoBehaviourLifeCycle
        public override void OnEnable()
        {
            base.OnEnable();

            // A fresh list on every enable. UpdateRow reads its Count, and ClearCards clears it.
            _durationCards = new List<Card_Mini>();

            // Handlers removed in OnDisable are added back when an initialized item is enabled again.
            if (_fleet != null) {
                FleetHandler.FleetSupplierSet += OnFleetSupplierChanged;
                FleetHandler.FleetCardAdded += Cards_CardChanged;
                FleetHandler.FleetCardRemoved += Cards_CardChanged;
                StationHandler.StationResourcesUpdated += StationHandler_StationResourcesUpdated;
            }
        }

        /// <summary>
        /// Unsubscribes only when a fleet is set, mirroring the subscriptions made in Initialize
        /// and OnEnable.
        /// </summary>
        public override void OnDisable() {
            base.OnDisable();
            if (_fleet == null) { return; }

            FleetHandler.FleetCardAdded -= Cards_CardChanged;
            FleetHandler.FleetCardRemoved -= Cards_CardChanged;
            FleetHandler.FleetSupplierSet -= OnFleetSupplierChanged;
            StationHandler.StationResourcesUpdated -= StationHandler_StationResourcesUpdated;
        }

        /// <summary>
        /// Throttled refresh that runs when more than one second has built up, then restarts from
        /// zero and drops the remainder. With 0.4 s frames the total goes 0.4, 0.8, 1.2, so
        /// UpdateRow runs on the third frame.
        /// </summary>
        public override void Update() {
            _timeSinceLastUpdate += Time.deltaTime;
            if (_timeSinceLastUpdate > 1.0f) {
                _timeSinceLastUpdate = 0.0f;
                UpdateRow();
            }
        }

        #endregion

        #region LAYOUTING
        /// <summary>
        /// Sets the slider range to MaxCount and writes the target count with, in brackets, the
        /// garrison left after the transfer (garrison + fleet − target). With a garrison of 10, a
        /// fleet of 5 and a target of 8, the label reads "8 (7)". Passing false keeps the slider
        /// where the user dragged it.
        /// </summary>
        public void UpdateShipTransferValues(bool forceToCurrentCount = true)
        {
            UnitCountSlider.maxValue = (float)Fleet.MaxCount;
            if (forceToCurrentCount) { UnitCountSlider.value = _fleet.Count; }
            UnitCountSliderCurrentLabel.text =
                $"{UI_Manager.Monospace(_targetCount.ToString(), 2.5f)} ({UI_Manager.Monospace((_fleet.GarrisonCounterpart.Count + _fleet.Count - _targetCount).ToString(), 2.5f)})";
            UnitCountSliderMaxLabel.text = Fleet.MaxCount.ToString();

            UpdateStats(_fleet);
        }

        /// <summary>
        /// The fleet is assigned before the null check, so a null argument throws after overwriting
        /// _fleet. Handlers are added here because OnEnable ran earlier with no fleet.
        /// SetupRowCells must come before the toggles, because ExtraContentToggle rotates the
        /// unfold button it creates. UpdateItem comes last because it writes the labels those cells
        /// provide.
        /// </summary>
        public void Initialize(Style_ListView styleListView, Fleet fleet) {
            _fleet = fleet;
            if (_fleet == null) {
                throw new MissingReferenceException("Fleet is null");
            }

            FleetHandler.FleetSupplierSet += OnFleetSupplierChanged;
            FleetHandler.FleetCardAdded += Cards_CardChanged;
            FleetHandler.FleetCardRemoved += Cards_CardChanged;
            StationHandler.StationResourcesUpdated += StationHandler_StationResourcesUpdated;

            _station = Prosper.Board.Cell.At(_fleet.Position).Station;

            SetupRowCells(styleListView);
            ExtraContentToggle(false);
            DetailsContentToggle(false);

            UpdateItem();
        }

        /// <summary>
        /// Editing is allowed only when a station exists on the fleet's cell, Player.Me owns it,
        /// and the fleet is not moving. The transfer slider is refreshed only in that case.
        /// </summary>
        public void UpdateItem() {
            bool stationExists = _station != null;
            bool stationOwnedByClient = stationExists && _station.Owner == Player.Me;
            bool isFleetMoving = _fleet.IsMoving;
            bool allowGesturesAndEditingFleet = stationOwnedByClient && !isFleetMoving;

            ExtraContentUnlocked.SetActive(allowGesturesAndEditingFleet);
            ExtraContentLocked.SetActive(!allowGesturesAndEditingFleet);

            if (allowGesturesAndEditingFleet) { UpdateShipTransferValues(); }

            _targetCount = _fleet.Count;

            SetupRow();
            UpdateRow();
            UpdateCardSlots();
            UpdateLocationText();
            UpdateEta();
            UpdateUpkeep();
            UpdateSetSupplierButton();
        }
        #endregion

        #region SETUP
        /// <summary>
        /// Makes one cell per column definition and sizes each with the definition's width. It
        /// keeps references to the labels later methods write to. SetupRow assumes the Name, Type,
        /// Size, Experience and Supplier columns are present. An unknown column code throws
        /// NotImplementedException.
        /// </summary>
        private void SetupRowCells(Style_ListView styleListView) {
            if (_isSetup) { return; }

            foreach (ColumnDefinition def in styleListView.Definitions) {
                var cell = Instantiate(def.RowCellPrefab);
                cell.transform.SetParent(CellContainer, false);
                cell.GetComponent<LayoutElement>().preferredWidth = def.Width;

                switch (def.ColumnCode) {
                    case ColumnCode.Unfold:
                        _unfoldButton = cell.GetComponentInChildren<Button>();
                        // Clears the prefab's listeners first so clicks don't stack. Unfolding
                        // flips the extra panel and always closes the details panel.
                        _unfoldButton.onClick.RemoveAllListeners();
                        _unfoldButton.onClick.AddListener(() => {
                                                              ExtraContentToggle(!_extraContentIsToggled);
                                                              DetailsContentToggle(false);
                                                          });
                        break;

                    case ColumnCode.Location:
                        _locationLabel = cell.GetComponentInChildren<TextMeshProUGUI>();
                        break;

                    case ColumnCode.Name:
                        _nameLabel = cell.GetComponentInChildren<TextMeshProUGUI>();
                        // A plain prefixed name for now; SetupRow replaces it with the tooltip
                        // link version.
                        _nameLabel.text = FleetPrefix + _fleet.Name;
                        break;

                    case ColumnCode.Size:
                        _sizeLabel = cell.GetComponentInChildren<TextMeshProUGUI>();
                        break;

                    case ColumnCode.Experience:
                        _xpLabel = cell.GetComponentInChildren<TextMeshProUGUI>();
                        break;

                    case ColumnCode.Supplier:
                        SetupSupplier(cell);
                        break;

                    case ColumnCode.ETA:
                        _etaLabel = cell.GetComponentInChildren<TextMeshProUGUI>();
                        break;

                    case ColumnCode.Upkeep:
                        _upkeepLabel = cell.GetComponentInChildren<TextMeshProUGUI>();
                        break;

                    case ColumnCode.Cards:
                        // Under a UI canvas this transform is a RectTransform, so the cast holds.
                        // Card minis are parented here.
                        _cardContainer = (RectTransform)cell.GetComponentInChildren<GridLayoutGroup>().transform;
                        break;

                    case ColumnCode.Type:
                        _typeLabel = cell.GetComponentInChildren<TextMeshProUGUI>();
                        break;

                    default:
                        throw new NotImplementedException();
                }
            }

            _isSetup = true;
        }

        private void SetupSupplier(GameObject rowCell)
        {
            _supplierLabel = rowCell.GetComponentInChildren<TextMeshProUGUI>();
            _supplierLabel.text = _fleet.Station.Name;
        }

        private void SetupRow() {
            // Wraps the name in a TMP link whose id carries the tooltip text. UI_TMPLinkHelper is
            // added so that link can be picked up.
            _nameLabel.text = $"<link=\"tooltip({"RMB to edit name"})\">{FleetPrefix + _fleet.Name}</link>";
            // Called from UpdateItem, so helpers and the click handler are added only once per label.
            if (_nameLabel.gameObject.GetComponent<UI_TMPLinkHelper>() == null) { _nameLabel.gameObject.AddComponent<UI_TMPLinkHelper>(); }
            if (_nameLabel.gameObject.GetComponent<CatchPointerClick>() == null)
            _nameLabel.gameObject.AddComponent<CatchPointerClick>().Setup(
                e => {
                    GenericInputFieldDialog genericInputFieldDialog = SingletonMonoBehaviour<UI_PanelManager>.Instance.ToggleGenericInputFieldDialog();
                    genericInputFieldDialog.Setup("Edit Name", _fleet.Name, 32, TMP_InputField.ContentType.Alphanumeric,
                                                      SetFleetName);
                },
                PointerEventData.InputButton.Right);

            _typeLabel.text = _fleet.Type.ShipClass().ClassName;
            _sizeLabel.text = _fleet.Count.ToString();
            // The rank dots are shown with the XP progress as tooltip text.
            _xpLabel.text = UI_Manager.AddTooltip(Xp(_fleet.LevelTerm), XpDetails(_fleet));
            if (_xpLabel.gameObject.GetComponent<UI_TMPLinkHelper>() == null) { _xpLabel.gameObject.AddComponent<UI_TMPLinkHelper>(); }
            _supplierLabel.text = _fleet.Station.Name;
        }

        /// <summary>
        /// Short rank name, indexed by fleet level, plus a space, put in front of the name.
        /// </summary>
        private string FleetPrefix => GenericNames.ShortRanks[_fleet.Level] + " ";

        /// <summary>
        /// Looks up the next threshold at index Level + 1. If that index is past the array end, it
        /// reports max level instead. With 4 thresholds, level 3 gives 4 &gt;= 4, so "Max Level";
        /// level 1 shows the experience against thresholds[2].
        /// </summary>
        private string XpDetails(Fleet fleet)
        {
            int[] threshords = UnitRules.GetLevelThresholds();
            string rank = UI_Manager.Primary(GenericNames.Ranks[_fleet.Level]);
            if (fleet.Level + 1 >= threshords.Length) { return $"Rank: {rank}\nMax Level"; }
            int nextLvlThreshold = threshords[fleet.Level + 1];
            return $"Rank: {rank}\nNext level: <style=\"primary\">{(int)fleet.Experience} / {nextLvlThreshold}xp</style>";
        }

        /// <summary>
        /// Four dots in which the primary-styled ones count the term: Initiate 1, Cadet 2, Veteran
        /// 3, Elite 4. Any other value throws.
        /// </summary>
        private static string Xp(FleetLevelTermType level)
        {
            switch (level) {
                case FleetLevelTermType.Initiate: return "<size=24><style=\"primary\">•</style><style=\"ternary\">•••</style></size>";
                case FleetLevelTermType.Cadet: return "<size=24><style=\"primary\">••</style><style=\"ternary\">••</style></size>";
                case FleetLevelTermType.Veteran: return "<size=24><style=\"primary\">•••</style><style=\"ternary\">•</style></size>";
                case FleetLevelTermType.Elite: return "<size=24><style=\"primary\">••••</style></size>";
                default: throw new ArgumentOutOfRangeException(nameof(level), level, null);
            }
        }

        #endregion

        #region DYNAMIC LABELS

        private void UpdateRow()
        {
            // While moving, and on the first tick after stopping, it redraws location and ETA. The
            // flag then drops to false, so a parked fleet is not redrawn.
            if(_fleet.IsMoving || _wasMoving) {
                _wasMoving = _fleet.IsMoving;
                UpdateLocationText();
                UpdateEta();
            }
            if(_durationCards.Count > 0) {
                foreach(var card in _durationCards) {
                    card.UpdateProgress();
                }
            }
        }

        /// <summary>
        /// While in transit, shows the movement type with its camel case split. Otherwise shows the
        /// name of the structure on the fleet's cell, or the raw position when there is none.
        /// </summary>
        private void UpdateLocationText() {
            if (_fleet.IsMoving && _fleet.Movement != null) {
                _locationLabel.text = "In Transit: " + _fleet.Movement.Type.ToString().SplitCamelCase();
            }
            else {
                Prosper.GamePieces.Structures.IStructure structure = Prosper.Board.Cell.At(_fleet.Position).Structure;
                _locationLabel.text = structure == null ? _fleet.Position.ToString() : structure.Name;
            }
        }

        private void UpdateUpkeep() {
            // The fractional part of upkeep decides the format. 12.0 prints as "12", while 12.35
            // has a fraction and prints with F1 as "12.4".
            double res = _fleet.Upkeep - Math.Truncate(_fleet.Upkeep);
            string unitUpkeep = _fleet.Upkeep.ToString();
            if (res > 0.0) {
                unitUpkeep = _fleet.Upkeep.ToString("F1");
            }

            // If the supplying station is out of supply, the number is styled negative and given a
            // tooltip.
            _upkeepLabel.text = _fleet.Station.IsOutOfSupply
                                    ? UI_Manager.AddTooltip(UI_Manager.Negative(unitUpkeep), UI_Manager.Negative("Out of supply"))
                                    : unitUpkeep;
        }

        private void UpdateEta() {
            // The ETA reads N/A whenever there is no movement object, even if IsMoving is set.
            _etaLabel.text = _fleet.Movement == null ? _emptyEtaLabel : _fleet.Movement.TimeLeft.ToStringAsTime();
        }

        #endregion

        #region CARDS
        /// <summary>
        /// Rebuilds every mini from scratch, showing only permanent and timed slots. Empty slots
        /// get a null card, which OnCardClicked treats as a request to pick one.
        /// </summary>
        private void UpdateCardSlots() {
            ClearCards();

            var cardSlots = _fleet.Cards.SlotConfiguration.Values
                .Where(slotConfig => slotConfig is PermanentSlot || slotConfig is TimedSlot);

            foreach (ICardSlot slotConfig in cardSlots) {
                AttachedCard card = _fleet.Cards.GetCardInSlot(slotConfig.Index);
                var cardContainer = Instantiate(CardPrefab);
                cardContainer.transform.SetParent(_cardContainer, false);


                var cardUi = cardContainer.GetComponent<Card_Mini>();
                var isTimedSlot = slotConfig is TimedSlot;

                cardUi.Setup(card, slotConfig, false);
                cardUi.CardClicked += OnCardClicked;

                if (isTimedSlot) {
                    _durationCards.Add(cardUi);
                }
            }
        }

        private void ClearCards() {
            // Unsubscribes each mini before destroying it. Unity's Destroy takes effect at the end
            // of the frame, so the loop over the container's children is not changed while it
            // runs.
            foreach (Transform cell in _cardContainer) {
                var container = cell.GetComponent<Card_Mini>();
                if (container != null) { container.CardClicked -= OnCardClicked; }
                Destroy(cell.gameObject);
            }

            _durationCards.Clear();
        }

        private void UpdateStats(Fleet fleet) {
            // Label and value columns come as two matching multiline strings from
            // UnitStringHelper.
            UnitStatStringContainer stats = SingletonMonoBehaviour<UnitStringHelper>.Instance.GetAttributeStatsStrings(fleet);
            AttributeNamesLabel.text = stats.Labels;
            AttributeValuesLabel.text = stats.Values;
        }

        private void UpdateSetSupplierButton() {
            // Changing the supplier is hidden while the fleet moves.
            SetSupplierButton.gameObject.SetActive(!_fleet.IsMoving);
        }
        #endregion

        //
        // PUBLIC METHODS
        //
        #region Fleet Control
        public void Goto() {
            // Closes the current exclusive panel so the map is visible, then centres the camera on
            // the fleet's hex.
            SingletonMonoBehaviour<UI_PanelManager>.Instance.DismissCurrentExclusive();
            SingletonMonoBehaviour<RtsCameraControl>.Instance.GoToHex(_fleet.Position);
        }
        #endregion

        #region Toggle Visibilities
        public void ExtraContentToggle(bool state) {
            _extraContentIsToggled = state;
            ExtraContent.SetActive(state);
            // Tweens the arrow over 0.3 s to the open or closed angle.
            _unfoldButton.transform.DORotate(!state ? _foldRotation : _unfoldRotation, 0.3f);
        }

        public void DetailsContentToggle() { DetailsContentToggle(!_detailsContentIsToggled); }

        public void DetailsContentToggle(bool state) {
            _detailsContentIsToggled = state;
            DetailsContent.SetActive(state);
            // Stats are computed only when the panel opens, not while it is closed.
            if (state) { UpdateStats(_fleet); }
        }
        #endregion

        #region SHIP TRANSFERS
        /// <summary>
        /// The upper bound is the smaller of MaxCount and garrison + fleet. With MaxCount 20,
        /// garrison 6 and fleet 10 the cap is 16, so an input of 18.7 truncates to 18 and clamps to
        /// 16. The slider is then set back to the clamped value.
        /// </summary>
        public void SetTransferTargetCount(float value) {
            int currentCount = Mathf.Min((int)_fleet.MaxCount, _fleet.GarrisonCounterpart.Count + _fleet.Count);
            int actualValue = Mathf.Clamp((int)value, 0, currentCount);

            UnitCountSlider.value = actualValue;
            _targetCount = actualValue;
            UpdateShipTransferValues(false);
        }

        public void RequestUnitTransfer() {
            // Sends nothing when the target equals the current size. Otherwise it sends target −
            // count, so a target of 8 from 5 sends +3 and a target of 2 sends −3.
            if (_targetCount == _fleet.Count) { return; }
            int countDelta = _targetCount - _fleet.Count;
            NetworkRelay.SendOperation(OperationCode.UnitTransfer, new ParameterPair(ParameterCode.Target, _fleet.Id), new ParameterPair(ParameterCode.CountDelta, countDelta));
        }
        #endregion

        #region MANAGMENT
        /// <summary>
        /// Only the owner of the station on the fleet's cell can change the supplier. The dropdown
        /// preselects the current supplier's index in the snapshot.
        /// </summary>
        public void ChangeSupplier() {
            if (_station == null || _station.Owner != Player.Me) return;
            _suppliers = Player.Me.Stations.ToArray();
            List<TMP_Dropdown.OptionData> list = _suppliers.Select(t => new TMP_Dropdown.OptionData(t.Name)).ToList();
            SingletonMonoBehaviour<UI_PanelManager>.Instance.ToggleGenericDropdownDialog()
                          .Setup(list, _suppliers.IndexOf(_fleet.Station), "Pick new fleet supplier from your stations", value =>
                          {
                              Station targetSupplier = _suppliers[value];
                              // A pick is flagged when the station's CurrentDeuterium is below the
                              // fleet's UpkeepWithoutPenalty, for example 40 − 55 = −15. That asks
                              // for confirmation; otherwise the request is sent at once.
                              bool outOfSupply = targetSupplier.CurrentDeuterium - _fleet.UpkeepWithoutPenalty < 0.0;
                              if (outOfSupply) {
                                  string promptMessage = $"{targetSupplier.Name}'s Labor is {Math.Floor(targetSupplier.CurrentDeuterium)}.\nThe selected fleet requires {_fleet.UpkeepWithoutPenalty} labor.\n\n{UI_Manager.Negative("The station will go out of supply")}\n\nAre you sure you want to continue?";
                                  SingletonMonoBehaviour < UI_PanelManager > .Instance.ToggleGenericDialog().Setup(promptMessage, "Yes", "No", () => RequestSetSupplier(targetSupplier.Id));
                              }
                              else { RequestSetSupplier(targetSupplier.Id); }
                          });
        }

        private void RequestSetSupplier(int stationId) {
            // The fleet is sent as a Formation built from it, with the target station id.
            NetworkRelay.SendOperation(OperationCode.TransferFleet, new ParameterPair(ParameterCode.TargetStation, stationId), new ParameterPair(ParameterCode.Formation, new Formation(_fleet)));
        }

        public void SetFleetName(string value) {
            // The unchanged check compares the untrimmed input, while the value sent is trimmed.
            if(_fleet.Name.Equals(value)) { return; }

            FleetHandler.Instance.RenameFleet(_fleet.Id, value.Trim());
        }

        /// <summary>
        /// Only the owner of the station can disband. After confirmation the fleet is deselected
        /// first, then the disband operation is sent.
        /// </summary>
        public void Disband() {
            if (_station == null || _station.Owner != Player.Me) return;
            var stringBuilder = new StringBuilder();
            stringBuilder.AppendLine("A disbanded fleet will lose all of its experience and all cards attached to it.");
            stringBuilder.AppendLine("This operation is not reversible.");
            GenericDialog genericDialog = SingletonMonoBehaviour<UI_PanelManager>.Instance.ToggleGenericDialog();
            genericDialog.Setup(stringBuilder.ToString(), "Confirm", "Cancel", delegate
                                                                               {
                                                                                   UnitSelectionHandler.Deselect(_fleet);
                                                                                   NetworkRelay.SendOperation(OperationCode.DisbandFleet, new ParameterPair(ParameterCode.Target, _fleet.Id));
                                                                               });
        }
        #endregion

        #region OTHER

        /// <summary>
        /// The guarded cases come first. A left click when allowed opens card selection for an
        /// empty slot, or the card view for a filled one. A right click on a filled slot asks
        /// before removing. A left click or middle click blocked by UI_Manager only logs. A right
        /// click on an empty slot, or an allowed middle click, does nothing.
        /// </summary>
        private void OnCardClicked(AttachedCard card, CardSlotIndex slotIndex, bool isTimed, PointerEventData.InputButton inputButton) {
            switch (inputButton) {
                case PointerEventData.InputButton.Left when !SingletonSerializedMonoBehaviour<UI_Manager>.Instance.PreventCustomLeftClickInteractions:
                    if (card == null) {
                        SelectCardDialog selectCardDialog = SingletonMonoBehaviour<UI_PanelManager>.Instance.Show<SelectCardDialog>();
                        selectCardDialog.Setup(_fleet, isTimed ? CardDuration.Timed : CardDuration.Permanent, slotIndex,
                                               () => selectCardDialog.TotalCardCount != 0 ? "Select a card." : $"You have no {slotIndex} cards.");
                    }
                    else {
                        SingletonMonoBehaviour<UI_PanelManager>.Instance.ToggleViewCardDialog(card, _fleet.Cards);
                    }
                    break;
                case PointerEventData.InputButton.Right when card != null:
                    if (SingletonSerializedMonoBehaviour<UI_Manager>.Instance.PreventCustomRightClickInteractions) {
                        Debug.Log($"Custom Right Click Interactions are Disabled from the UI_Manager");
                    }
                    else
                    {
                        GenericDialog genericDialog = SingletonMonoBehaviour<UI_PanelManager>.Instance.ToggleGenericDialog();
                        genericDialog.Setup("Removing this card from the fleet will destroy the card.\n\nAre you sure?.", "Yes", "No",
                                            () => OnRemoveCardClicked(card, isTimed));
                    }
                    break;
                case PointerEventData.InputButton.Middle when SingletonSerializedMonoBehaviour<UI_Manager>.Instance.PreventCustomMiddleClickInteractions:
                    Debug.Log($"Custom Middle Click Interactions are Disabled from the UI_Manager");
                    break;
                case PointerEventData.InputButton.Left:
                    Debug.Log($"Custom Left Click Interactions are Disabled from the UI_Manager");
                    break;
                case PointerEventData.InputButton.Right:
                case PointerEventData.InputButton.Middle:
                    break;
                default: throw new ArgumentOutOfRangeException();
            }
        }

        private void OnRemoveCardClicked(AttachedCard card, bool istimed) {
            // Removal goes through FleetHandler. The row then rebuilds through the
            // FleetCardRemoved event.
            FleetHandler.Instance.RemoveCard(_fleet, card);
        }

        #endregion

        #region EVENT HANDLERS

        private void OnFleetSupplierChanged(Fleet fleet, Station oldSupplier) {
            // Reacts only to this row's fleet.
            if (fleet == _fleet) {
                _supplierLabel.text = _fleet.Station.Name;
                UpdateSetSupplierButton();
            }
        }

        /// <summary>
        /// The fleet argument isn't compared, so every subscribed row rebuilds its slots on any
        /// fleet's card change.
        /// </summary>
        private void Cards_CardChanged(Fleet fleet) {
            UpdateCardSlots();
        }

        private void StationHandler_StationResourcesUpdated(Station[] stations) {
            // Any station resource update redraws upkeep, since the supplying station's supply
            // state may change.
            UpdateUpkeep();
        }

        #endregion

    }
}
