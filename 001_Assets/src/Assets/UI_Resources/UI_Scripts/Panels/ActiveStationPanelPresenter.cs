/*
 * Drives the panel for one selected station. Setup stores the station and fills in the name, the
 * kind and level text, the influence bar and the upgrade button, and that same refresh runs again
 * whenever an empire, station or outpost event names the shown station. Hovering the upgrade
 * button checks whether the station's current resources cover the next level's recipe and switches
 * the button between usable and disabled. A click may first ask for confirmation when attached
 * cards would stop fitting, then sends one upgrade request over the network relay. _isUpgrading
 * blocks repeat requests until the response arrives.
 */
using System;
using Starborne.Client.Handlers;
using System.Linq;
using Assets.Code.Components.Interface;
using ExitGames.Client.Photon;
using Prosper;
using Prosper.Attributes;
using Prosper.Attributes.RestrictionsConditions;
using Prosper.Entities.Empires;
using Prosper.Entities.Outposts;
using Prosper.Entities.Stations;
using Starborne.Client.Assets.Code.Components.Network;
using Starborne.Commons;
using Starborne.Commons.Networking;
using Starborne.GameRules.Structures;
using UnityEngine;

namespace Assets.UI_Resources.UI_Scripts.Panels {
    public class ActiveStationPanelPresenter : MonoBehaviour {

        #region Presenter Fields

        [Header("View")]
        public ActiveStationPanel View;

        [Header("Sub-Presenters")]
        public InfluenceBarPresenter InfluencePresenter;

        private Station _station;
        /// <summary>
        /// Set when an upgrade request is sent and cleared by the upgrade response, so clicks in
        /// between send nothing.
        /// </summary>
        private bool _isUpgrading;

        #endregion

        #region Show

        /// <summary>
        /// Each subscription here is undone one-for-one in OnDisable; adding a source in only one
        /// of the two leaves a handler registered after the panel is disabled.
        /// </summary>
        protected void OnEnable() {
            EmpireHandler.EmpireCapitalChanged += OnEmpireCapitalChanged;

            StationHandler.StationInfluenceChanged += OnStationsChanged;
            StationHandler.StationLevelUpdated += OnStationChanged;
            StationHandler.StationRenamed += OnStationChanged;
            StationHandler.StationBuildingsUpdated += OnStationChanged;

            OutpostHandler.Instance.OutpostsAdded += OnOutpostsChanged;
            OutpostHandler.Instance.OutpostsRemoved += OnOutpostsChanged;
            OutpostHandler.Instance.OutpostLevelChanged += OnOutpostChanged;

            NetworkRelay.AddListener(OperationCode.UpgradeStation, OnUpgradeStationResponse);
        }

        protected void OnDisable() {
            EmpireHandler.EmpireCapitalChanged -= OnEmpireCapitalChanged;

            StationHandler.StationInfluenceChanged -= OnStationsChanged;
            StationHandler.StationLevelUpdated -= OnStationChanged;
            StationHandler.StationRenamed -= OnStationChanged;
            StationHandler.StationBuildingsUpdated -= OnStationChanged;

            OutpostHandler.Instance.OutpostsAdded -= OnOutpostsChanged;
            OutpostHandler.Instance.OutpostsRemoved -= OnOutpostsChanged;
            OutpostHandler.Instance.OutpostLevelChanged -= OnOutpostChanged;

            NetworkRelay.RemoveListener(OperationCode.UpgradeStation, OnUpgradeStationResponse);
        }

        /// <summary>
        /// OnEmpireCapitalChanged dereferences _station, so Setup needs to run before that event
        /// can reach an enabled panel. The last two lines reset any hover state left from a
        /// previously shown station.
        /// </summary>
        public void Setup(Station station) {
            _station = station;
            InfluencePresenter.Set(_station);
            UpdateMiscellaneous();

            View.UpgradeButton.interactable = true;
            View.DisabedUpgradeButton.enabled = false;
            
        }

        /// <summary>
        /// Levels are shown one-based: a station with Level 2 reads "station - Level 3". When
        /// CanUpgrade is false, the upgrade button is hidden entirely and no tooltip is computed.
        /// </summary>
        private void UpdateMiscellaneous() {
            View.StationNameLabel.text = _station.Name;
            View.CapitalStationIcon.enabled = _station.IsCapital;
            var stationKind = _station.IsCapital ? "capital station - Level " : "station - Level ";
            View.StationExtraInfoLabel.text = string.Concat(stationKind, _station.Level + 1);

            var canUpgrade = _station.CanUpgrade();
            View.UpgradeButton.gameObject.SetActive(canUpgrade);
            if (canUpgrade) {
                SetUpgradeTooltip();
            }
        }

        /// <summary>
        /// Compares the next level's cost with the station's current resources using LessEqual,
        /// passing a secondary and a negative style; UI_Manager.MatState decides which style each
        /// entry gets.
        /// </summary>
        private void SetUpgradeTooltip() {
            var upCost = GetUpgradeCost();
            string detailReq = UI_Manager.MatState(upCost, _station.CurrentResources, UI_Manager.CompareOp.LessEqual, " ", null, "<style=\"secondary\">", "<style=\"negative\">");
            View.UpgradeButton.GetComponent<HoverTooltip>().ToolTipText = detailReq;
        }

        /// <summary>
        /// Prices the next level: a station at Level 2 gets the cost of recipe 3.
        /// </summary>
        private DynamicResource GetUpgradeCost() {
            var nextStationLevel = _station.Level + 1;
            var recipe = StationRules.GetRecipe(nextStationLevel);
            var upCost = recipe.GetResourceCost();
            return upCost;
        }

        #endregion

        #region Interactions

        /// <summary>
        /// Opens the shared input dialog prefilled with the current name and capped at
        /// StationNameMaxLength characters. SetStationName is the confirm callback, and
        /// OnValidateStationNameInput filters each typed character.
        /// </summary>
        public void EditStationName() {
            var dialg = UI_PanelManager.Instance.Show<GenericInputFieldDialog>();
            var inputFieldMessage = "Edit Station Name";
            inputFieldMessage += Environment.NewLine + "(" + Station.StationNameMinLength + " to " + Station.StationNameMaxLength + " characters)";
            dialg.Setup(inputFieldMessage, _station.Name, Station.StationNameMaxLength, View.StationNameContentType, SetStationName, null, false, 40f, OnValidateStationNameInput);
        }

        /// <summary>
        /// Trailing spaces are stripped before the rename request, e.g. "Alpha  " becomes "Alpha";
        /// leading spaces are already refused by the input validator.
        /// </summary>
        public void SetStationName(string newName) {
            if(newName.EndsWith(" ")) {
                newName = newName.TrimEnd(' ');
            }
            StationHandler.RenameStation(_station, newName);
        }

        /// <summary>
        /// Returning '\0' rejects the typed character. A space is refused at index 0, right after
        /// another space, or when the text is one short of the maximum length, so typing cannot
        /// start a name with a space or put two spaces together. Every other character passes
        /// through.
        /// </summary>
        public char OnValidateStationNameInput(string text, int charIndex, char addedChar) {
            if (addedChar.Equals(' ')) {
                if(charIndex == 0 || text[charIndex-1].Equals(' ') || text.Length == Station.StationNameMaxLength -1) {
                    return '\0';
                }
            }
            return addedChar;
        }

        /// <summary>
        /// While the pointer is over the button, it stays clickable only if the station affords the
        /// next level's cost. Otherwise the disabled graphic is turned on, and the tooltip is
        /// rebuilt from the current resources.
        /// </summary>
        public void OnUpgradeEnter() {
            var canUpgrade = _station.Affords(GetUpgradeCost());
            View.UpgradeButton.interactable = canUpgrade;
            View.DisabedUpgradeButton.enabled = !canUpgrade;
            SetUpgradeTooltip();
        }

        /// <summary>
        /// Puts back the same default state that Setup sets.
        /// </summary>
        public void OnUpgradeExit() {
            View.UpgradeButton.interactable = true;
            View.DisabedUpgradeButton.enabled = false;
        }

        /// <summary>
        /// If an attached card would become invalid at the next level, a yes/no dialog appears and
        /// UpgradeStation runs only from its confirm callback. Otherwise the request is sent
        /// immediately.
        /// </summary>
        public void OnUpgradeClicked() {
            if(WillLooseCardsOnUpgrade()) {

                UI_PanelManager.Instance.Show<GenericDialog>().Setup(Extensions.Loc("station_upgrade_card_warning", false), 
                    Extensions.Loc("global_yes", false),
                    Extensions.Loc("global_no", false),
                    UpgradeStation,
                    null,
                    true,
                    true);
            }
            else {
                UpgradeStation();
            }
        }

        /// <summary>
        /// The _isUpgrading guard makes a double click, or a confirm while a request is pending,
        /// send a single operation. The button stays non-interactable until
        /// OnUpgradeStationResponse re-enables it.
        /// </summary>
        private void UpgradeStation() {
            if(_isUpgrading) {
                return;
            }

            var sui = SingletonSerializedMonoBehaviour<UI_Manager>.Instance;
            sui.HideHoverTooltip();
            NetworkRelay.SendOperation(OperationCode.UpgradeStation, new ParameterPair(ParameterCode.StationId, _station.Id));
            _isUpgrading = true;

            View.UpgradeButton.interactable = false;
        }

        /// <summary>
        /// Each attached card is checked against restrictions resolved for the next level, and the
        /// first card that fails returns true. ToList iterates over a copy of the attached cards.
        /// </summary>
        private bool WillLooseCardsOnUpgrade() {
            var nextStationLevel = _station.Level + 1;

            foreach (var card in _station.Cards.AttachedCards.ToList()) {
                // A card listed as attached whose slot holds nothing is skipped.
                if(_station.Cards.GetCardInSlot(card.Index) == null) {
                    continue;
                }
                if(!_station.Cards.IsValid(card, new StationRestrictionResolver(_station, nextStationLevel))) {
                    return true;
                }
            }

            return false;
        }

        #endregion

        #region Events

        /// <summary>
        /// A capital change in the station's own empire can flip IsCapital, which drives the
        /// capital icon and the kind text.
        /// </summary>
        private void OnEmpireCapitalChanged(Empire empire) {
            if(_station.Empire == empire) {
                OnStationChanged(_station);
            }
        }

        private void OnStationChanged(Station station) {
            OnStationsChanged(station);
        }

        /// <summary>
        /// Single-station and outpost events all end up here, and the refresh runs only when the
        /// shown station is among the stations passed.
        /// </summary>
        private void OnStationsChanged(params Station[] stations) {
            if (stations.Contains(_station)) {
                UpdateMiscellaneous();
                InfluencePresenter.Set(_station);
            }
        }

        /// <summary>
        /// Re-enables upgrading after any UpgradeStation response. Level changes reach the panel
        /// separately through StationLevelUpdated.
        /// </summary>
        private void OnUpgradeStationResponse(OperationResponse response) {
            _isUpgrading = false;
            View.UpgradeButton.interactable = true;
        }

        private void OnOutpostChanged(Outpost outpost) {
            OnStationChanged(outpost.Station);
        }

        /// <summary>
        /// Maps each outpost to its station, so adding or removing an outpost of the shown station
        /// refreshes the panel.
        /// </summary>
        private void OnOutpostsChanged(params Outpost[] outposts) {
            OnStationsChanged(outposts.Select(o => o.Station).ToArray());
        }

        #endregion

    }
}
