/*
 * A row in the fleet list that shows one fleet's rank, name, ship count, supplier status and card
 * slots, and lets the player act on it. It subscribes to static fleet and station events while
 * enabled and rebuilds its labels through UpdateValues whenever its own fleet or its supplier
 * changes. Hovering swaps to the hover layout and shows a hint tooltip. Right click either opens
 * fleet management or asks to send a visiting fleet home. Shift plus scroll edits a pending ship
 * count that Update sends to the server once the player has stopped scrolling for half a second.
 */
using Prosper;
using Prosper.Attributes.Cards;
using Prosper.Entities.Stations;
using Sirenix.OdinInspector;
using Starborne.Client.Handlers;
using Starborne.Commons.Entities;
using Starborne.Commons.Events;
using Starborne.Commons.GamePieces.Units;
using Starborne.Commons.Networking;
using Starborne.Shared.Commons.Attributes.Cards.Slots;
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Assets.UI_Resources.UI_Scripts.Panels.ToolTip.HoverTooltipWidget;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class FleetItem : Code.Components.Interface.ViewElement, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler, IScrollHandler
    {
        [Header("UI Elements")] public TextMeshProUGUI Text;
        public TextMeshProUGUI CountLabel;
        public TextMeshProUGUI DetailsLabel;
        public Toggle Toggle;
        public Image FleetTypeIcon;
        public GameObject VisitorContainer;
        public GameObject RegularContainer;
        public GameObject HoverContainer;
        /// <summary>
        /// Assigned by the presenter after Setup; plain scrolling over the row is forwarded here so
        /// the list still scrolls.
        /// </summary>
        [HideInEditorMode] public ScrollRect ScrollRect;

        [Header("Mini Cards")] public Assets.Code.Components.Interface.HoverTooltipCard[] Cards;
        public Sprite MiniCardAssigned;
        public Sprite MiniCardUnassigned;

        private bool _isVisitor;

        /// <summary>
        /// Pending ship count chosen by shift-scrolling, reset to the live count on each pointer
        /// enter.
        /// </summary>
        private int _targetCount;

        private const string _detailsText = "{0} ship{1}\nsupplier: {2}";
        private const string _detailsOosText = "\nOUT OF SUPPLY";

        private const string _atSupplierText = "current";
        private const string _externalSupplierText = "remote";

        private const string _scrollTooltipText = "\nShift + Scroll to change Fleet Count\n + Ctrl for increment of 10";

        private Fleet _fleet;

        #region Lifecycle

        public override void OnEnable()
        {
            base.OnEnable();
            // These events are static, so each subscription holds a reference to this row;
            // OnDisable removes every one so disabled or destroyed rows are not called.
            FleetHandler.FleetSizeChanged += Refresh;
            FleetHandler.FleetCardAdded += OnFleetChanged;
            FleetHandler.FleetCardRemoved += OnFleetChanged;
            FleetHandler.FleetRenamed += OnFleetChanged;
            StationHandler.StationSupplyChanged += OnStationUpkeepChanged;
        }

        public override void OnDisable()
        {
            base.OnDisable();
            FleetHandler.FleetSizeChanged -= Refresh;
            FleetHandler.FleetCardAdded -= OnFleetChanged;
            FleetHandler.FleetCardRemoved -= OnFleetChanged;
            FleetHandler.FleetRenamed -= OnFleetChanged;
            StationHandler.StationSupplyChanged -= OnStationUpkeepChanged;
        }

        #endregion
        /// <summary>
        /// Marks a scrolled count that has not yet been sent or dropped by SetUnitTransfer.
        /// </summary>
        private bool _isDirty;
        
        public override void Update()
        {
            base.Update();
            if (!_isDirty) return;
            // Debounce: every scroll resets the timestamp, so the request goes out only after 0.5
            // s with no further scrolling.
            if (DateTime.Now.Subtract(_timeOfTransferRequest).TotalSeconds >= _thresholdForRequestProcessing)
                SetUnitTransfer();
        }
        
        #region Input Callbacks

        /// <summary>
        /// When we select or unselect we make sure we set it to the formation or unset it
        /// </summary>
        /// <param name="isOn"></param>
        public override void OnToggle(bool isOn)
        {
            
            // Reads Toggle.isOn rather than the argument, and selects or deselects only when the
            // formation disagrees with the toggle, so repeated calls do nothing.
            var isCurrentlySelected = UnitSelectionHandler.Formation.Contains(_fleet);
            
            if (Toggle.isOn && !isCurrentlySelected)
            {
                UnitSelectionHandler.Select(_fleet);
            }
            else if(!Toggle.isOn && isCurrentlySelected)
            {
                UnitSelectionHandler.Deselect(_fleet);
            }
            
            UpdateValues();
        }

        #endregion
        public void Setup(Fleet fleet, bool isVisitor = false)
        {
            // Initialize
            _fleet = fleet;
            // Matches by Id, so the toggle reflects the selection even if the formation holds a
            // different Fleet instance with the same Id.
            Toggle.isOn = UnitSelectionHandler.Formation.Any(f => f.Id == fleet.Id);
            _isVisitor = isVisitor;
            
            //Visitor setup
            VisitorContainer.SetActive(isVisitor);
            // Visiting fleets can be inspected but not added to the formation.
            Toggle.interactable = !isVisitor;

            HoverContainer.SetActive(false);
            UpdateValues();
        }

        public void Manage()
        {
            // The cell-selection exclusive panel is dismissed first, then any other exclusive
            // panel, before the management panel is toggled for this fleet.
            UI_PanelManager.Instance.DismissCurrentExclusiveWithCellSelection();
            UI_PanelManager.Instance.DismissCurrentExclusive();
            UI_PanelManager.Instance.ToggleFleetManagementPanel(_fleet);
        }

        public void SendHome()
        {
            NetworkRelay.SendOperation(OperationCode.SendFleetHome, new ParameterPair(ParameterCode.FleetID, _fleet.Id));
        }

        private void Refresh(Fleet obj)
        {
            // Runs on every fleet's size change, not only this row's.
            UpdateValues();
        }

        private void UpdateValues(bool useTargetCount = false)
        {
            var count = useTargetCount ? _targetCount : _fleet.Count;
            
            var homeStation = _fleet.Station;
            // At home means the fleet's supplier station is the station on the cell the fleet
            // stands on; the count is then underlined and the supplier shown as current.
            var fleetIsAtHome = _fleet.Station == Prosper.Board.Cell.At(_fleet.Position).Station;
            // Visitors never show the out-of-supply styling.
            var outOfSupply = !_isVisitor && homeStation.IsOutOfSupply;
            var label =  GenericNames.ShortRanks[_fleet.Level] + " " + _fleet.Name; 
            Text.text = (outOfSupply ? "<style=\"primary\">" : string.Empty) + label + (outOfSupply ? "</style>" : string.Empty);
            
            CountLabel.text = (outOfSupply ? "<style=\"negative\">" : string.Empty)
                              + (fleetIsAtHome ? "<u>" : string.Empty) + count + (fleetIsAtHome ? "</u>" : string.Empty)
                              + (outOfSupply ? "</style>" : string.Empty);
            // Example: count 1 gives "1 ship" and count 0 gives "0 ship"; only counts of 2 or more
            // add the "s".
            DetailsLabel.text = string.Format(_detailsText, count, count <= 1 ? string.Empty : "s", fleetIsAtHome ? _atSupplierText : _externalSupplierText) + (outOfSupply ? ("<style=\"negative\">" + _detailsOosText + "</style>") : string.Empty);
            // A transparent placeholder is set before GetFleetArtwork is asked to fill the icon
            // for this fleet type.
            FleetTypeIcon.sprite = UIImageHandler.Instance.GenericTransparentSprite;
            UIImageHandler.Instance.GetFleetArtwork(_fleet.Type, FleetTypeIcon);
            
            AttachedCard card;
            //Cards that can actually fit in the slot
            var cardSlots =
                _fleet.Cards.SlotConfiguration.Values.Where(slotConfig => slotConfig is PermanentSlot || slotConfig 
                    is TimedSlot).ToArray();
            // Only permanent and timed slots are shown; the i-th such slot, in slot configuration
            // order, drives the i-th mini card.
            for (var i = 0; i < cardSlots.Length; i++)
            {
                card = _fleet.Cards.GetCardInSlot(cardSlots[i].Index);
                var image = Cards[i].GetComponent<Image>();
                if (card != null)
                {
                    image.sprite = MiniCardAssigned;
                    Cards[i].Card = card;
                }
                else
                {
                    image.sprite = MiniCardUnassigned;
                    
                }
            }
        }
        private void OnFleetChanged(Fleet fleet)
        {
            if (fleet == _fleet)
                UpdateValues();
        }

        /// <summary>
        /// Called when the station serviced by this fleet change its upkeep
        /// </summary>
        /// <param name="station"></param>
        private void OnStationUpkeepChanged(Station station)
        {
            // Matches by station id, so a supply change of any other station leaves this row
            // untouched.
            if (_fleet.StationId == station.Id)
                UpdateValues();
        }

        #region Input Callbacks

        public void OnPointerEnter(PointerEventData eventData)
        {
            RegularContainer.SetActive(false);
            HoverContainer.SetActive(true);
            UI_Manager.Instance.ShowHoverTooltip(!_isVisitor
                ? "RMB - Open in Fleet Management" + _scrollTooltipText
                : "RMB - to Send fleet home" + _scrollTooltipText, null, Anchoring.Auto, 0f, null);
            // Starts the scroll edit from the fleet's current count.
            _targetCount = _fleet.Count;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            RegularContainer.SetActive(true);
            HoverContainer.SetActive(false);
            UI_Manager.Instance.HideHoverTooltip();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Right)
            {
                // A global switch on UI_Manager can turn off all custom right-click actions.
                if (UI_Manager.Instance.PreventCustomRightClickInteractions)
                {
                    Debug.Log("Custom Right Click Interactions are Disabled from the UI_Manager");
                    return;
                }
                if (_isVisitor)
                {
                    var dialog = UI_PanelManager.Instance.ToggleGenericDialog();
                    // On Yes the dialog calls SendHome, which asks the server to send this fleet
                    // home.
                    dialog.Setup("Send this fleet home?", "Yes", "No", SendHome, null, true, true);
                }
                else
                {
                    Manage();
                }
            }
        }

        public void OnScroll(PointerEventData eventData)
        {
            if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
            {
                if (eventData.IsScrolling())
                {
                    var increment = Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl) ? 10 : 1;
                    // The target cannot exceed the fleet's maximum or the ships available here,
                    // meaning the garrison's count plus the fleet's own. Example: count 5, max 20,
                    // garrison 3 gives a cap of 8.
                    var maxCount = Mathf.Min((int)_fleet.MaxCount, _fleet.GarrisonCounterpart.Count + _fleet.Count);
                    // One notch up with Ctrl from 5 gives 15, clamped to 8; one notch down without
                    // Ctrl from 5 gives 4. The lower bound is 0.
                    _targetCount = Mathf.Clamp(_targetCount + (int)eventData.scrollDelta.y * increment, 0, maxCount);
                    // Shows the pending count at once, before the server confirms it.
                    UpdateValues(true);
                    _isDirty = true;
                    _timeOfTransferRequest = DateTime.Now;
                }
            }
            else
            {
                // Without Shift the event goes to the list's ScrollRect, since this row handles
                // scroll events itself.
                ScrollRect.OnScroll(eventData);
            }
        }

        private void SetUnitTransfer()
        {
            // Nothing is sent if the player scrolled back to the original count, and the
            // pending change is dropped until the next scroll.
            if (_targetCount == _fleet.Count)
            {
                _isDirty = false;
                return;
            }
            // The server receives a change rather than an absolute count. Example: target 8 with
            // current 5 sends +3.
            var delta = _targetCount - _fleet.Count;
            NetworkRelay.SendOperation(OperationCode.SetFleetCount,
                new ParameterPair(ParameterCode.FleetID, _fleet.Id),
                new ParameterPair(ParameterCode.Count, delta));
            _isDirty = false;
        }

        #endregion
        
        private DateTime _timeOfTransferRequest;
        private const float _thresholdForRequestProcessing = 0.5f; // seconds
    }
}
