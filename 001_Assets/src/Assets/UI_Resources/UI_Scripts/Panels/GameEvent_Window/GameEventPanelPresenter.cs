/*
 * Drives the game event panel. It fills the view from one game event and builds a preview of
 * sending the player's selected formation to it. Setup picks the current event and shows labels,
 * artwork and state-specific containers. OnUpdateFleet rebuilds the preview from the selected
 * cell's station and selection, then refreshes the requirement, fleet-stat and reward displays
 * from it. Each frame, Update refreshes the timers and the send button for the event's concrete
 * type. While enabled, the panel follows handler events so that event, selection and station-card
 * changes redraw it, and it sends send, ignore and card operations to the server.
 */
using System;
using System.Linq;
using Prosper.Attributes.Effects;
using Prosper.Attributes.Effects.Context;
using Prosper.GameEvents;
using Prosper.Handlers;
using Prosper.Localization;
using Prosper.Managers;
using Prosper.UI;
using Starborne.Client.Handlers;
using UnityEngine;
using MongoDB.Bson;
using Prosper;
using Prosper.Attributes.Cards;
using Prosper.Board;
using Prosper.Entities.Stations;
using DravaRix;
using Starborne.Commons;
using Starborne.Commons.Entities.Caches;
using Starborne.Commons.Events;
using Starborne.Commons.Events.Movers;
using Starborne.Commons.Networking;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts.Panels.GameEvent_Window
{
    public class GameEventPanelPresenter : Presenter<GameEventPanel>
    {
        #region Fields
        /// <summary>
        /// Body of the Yes/No confirmation that IgnoreFleetEvent opens before a fleet event is
        /// discarded.
        /// </summary>
        private const string _ignoreEventWarningText = "Ignored fleet events are discarded \nand cannot be completed later on. \n\n\rDo you wish to ignore this event anyway?";

        /// <summary>
        /// Event currently shown. It stays null until Setup gets a non-null event, and it goes back
        /// to null when the event leaves the board. Update and every populate method read it.
        /// </summary>
        private GameEvent _gameEvent;
        /// <summary>
        /// Preview of sending the current formation to the event, rebuilt by OnUpdateFleet. The
        /// requirement, stat, reward and timer code all evaluate against it. It stays null until
        /// the first rebuild, which only runs for an Active event.
        /// </summary>
        private CompleteEvent _displayCompleteEvent;
        #endregion


        #region Lifetime
        /// <summary>
        /// Subscriptions are added while the panel is enabled and removed in OnDisable. Both fleet
        /// signals route to the same preview rebuild. Both event signals go to OnGameEventChanged,
        /// which tells an update from a removal by looking the event up again.
        /// </summary>
        protected void OnEnable()
        {
            GameEventHandler.GameEventUpdated += OnGameEventChanged;
            GameEventHandler.GameEventRemoved += OnGameEventChanged;
            
            GameEventHandler.GameEventCardWasAssigned += OnCardWasAssigned;

            UnitSelectionHandler.SelectionChanged += OnUpdateFleet;
            FleetHandler.FleetSizeChanged += OnUpdateFleet;

            StationHandler.StationCardAdded += OnStationCardsChanged;
            StationHandler.StationCardRemoved += OnStationCardsChanged;
        }

        /// <summary>
        /// Reacts to the server's answer when a card is assigned to an event. stateWhenAssigned is
        /// the event's state at the time of assignment, not its current state.
        /// </summary>
        private void OnCardWasAssigned(ObjectId objectId, int cardId, GameEventState stateWhenAssigned)
        {
            // The lookup result can be null, and the null check below must run before the card's
            // category is read.
            var card = CardHandler.GetCardWithId(cardId);

            // The message is shown only when this panel's event was the one assigned to and the
            // card was a Charge card that completed it. The answer comes before the event's
            // removal, so the panel still holds the event here.
            if (stateWhenAssigned == GameEventState.Complete && _gameEvent != null && _gameEvent.Id == objectId && card != null
                && card.Category == CardCategory.Charge)
            {
                // The info panel opens on top of this panel, and this panel is not refreshed here.
                UI_PanelManager.Instance.Show<GenericInfo>().Setup($"{Localize.Card(card).Name} successfully completed the event.", null);
            }
        }

        /// <summary>
        /// Must remove exactly the handlers OnEnable adds; otherwise a disabled or destroyed panel
        /// would keep receiving handler events.
        /// </summary>
        protected void OnDisable()
        {
            GameEventHandler.GameEventUpdated -= OnGameEventChanged;
            GameEventHandler.GameEventRemoved -= OnGameEventChanged;

            GameEventHandler.GameEventCardWasAssigned -= OnCardWasAssigned;

            UnitSelectionHandler.SelectionChanged -= OnUpdateFleet;
            FleetHandler.FleetSizeChanged -= OnUpdateFleet;

            StationHandler.StationCardAdded -= OnStationCardsChanged;
            StationHandler.StationCardRemoved -= OnStationCardsChanged;
        }
        #endregion

        /// <summary>
        /// Runs every frame and dispatches on the event's runtime type. FleetEvent is tested first,
        /// then StarMission, then Mission, so a type matching more than one pattern takes the first
        /// branch. Nothing happens while no event is set.
        /// </summary>
        protected void Update()
        {
            if(_gameEvent is FleetEvent fleetEvent)
            {
                FleetEventLateUpdate(fleetEvent);
            }
            else if(_gameEvent is StarMission starMission)
            {
                StarMissionLateUpdate(starMission);
            }
            else if(_gameEvent is Mission mission)
            {
                MissionLateUpdate(mission);
            }
        }

        /// <summary>
        /// Redraws the panel for the stored event, but only while the view is toggled on.
        /// </summary>
        private void RefreshWindow()
        {
            if(!View.ToggledOn)
            {
                return;
            }

            // An open card selection dialog was set up against the old event data, so it is
            // dismissed before the panel is rebuilt.
            GameObject currentDialog = UI_PanelManager.Instance.CurrentDialogPanel;
            if (currentDialog != null && currentDialog.GetComponent<SelectCardDialog>() != null)
            {
                UI_PanelManager.Instance.Dismiss<SelectCardDialog>();
            }

            // Setup rebuilds the labels and, for an Active event, the preview. When the event is
            // null, Setup returns early and the view stays as it was.
            Setup(_gameEvent );
        }

        #region Private methods

        /// <summary>
        /// Sets up this panel with the player's event at a given <see cref="Cell"/>.
        /// </summary>
        /// <param name="cell"></param>
        public void Setup(Cell cell) => Setup(cell.EventFor(Player.Me));

        /// <summary>
        /// Sets up this panel with a given <see cref="GameEvent"/>.
        /// </summary>
        /// <param name="gameEvent"></param>
        public void Setup(GameEvent gameEvent)
        {
            // A null event leaves both the stored event and the view untouched.
            if (gameEvent == null) return;
            _gameEvent = gameEvent;
            // Label text is "<localized event type> - <event name>".
            View.EventTypeAndNameLabel.text =  $"{_gameEvent.LocalizeId.Loc(false)} - {_gameEvent.Name}";
            // Shows the difficulty text followed by the numeric level in parentheses, e.g. "Threat
            // Level: <difficulty> (3)".
            View.DifficultyLabel.text = $"Threat Level: {_gameEvent.DifficultyToString()} ({_gameEvent.Level})";

            View.EventTypeImage.sprite = UIImageHandler.Instance.GetGameEventIcon(gameEvent);

            //Stage name and description
            if(_gameEvent is Mission mission)
            {
                // The mercenaries container is shown only for fleet events. Each type also takes
                // its description from a different localization call.
                View.MercenariesContainer.gameObject.SetActive(false);
                View.DescriptionLabel.text = Localize.MissionDescription(mission).OneLiner;
            }
            else if(_gameEvent is FleetEvent mercenary)
            {
                View.MercenariesContainer.gameObject.SetActive(true);
                View.DescriptionLabel.text = Localize.FleetEventDescription(mercenary).Description;
            }
            else if (_gameEvent is StarMission starMission)
            {
                View.MercenariesContainer.gameObject.SetActive(false);
                View.DescriptionLabel.text = Localize.StarMissionDescription(starMission);
            }

            // Only an Active event loads artwork and rewards and builds the preview through
            // OnUpdateFleet. A Pending event hides the send button. In any other state the
            // containers and the send button keep whatever visibility they had before.
            if(_gameEvent.GetState() == GameEventState.Active)
            {
                View.ActiveContainer.SetActive(true);
                View.PendingContainer.SetActive(false);
                View.SendButton.gameObject.SetActive(true);

                UpdateArtwork();
                PopulateRewards();
                OnUpdateFleet();
            }
            else if (_gameEvent.GetState() == GameEventState.Pending)
            {
                View.ActiveContainer.SetActive(false);
                View.PendingContainer.SetActive(true);
                View.SendButton.gameObject.SetActive(false);
            }

            // The expiry timer appears for fleet events and star missions, and the ignore button
            // appears for fleet events only.
            View.TimeUntilExpiresLabel.gameObject.SetActive(_gameEvent is FleetEvent || _gameEvent is StarMission);
            View.IgnoreButton.gameObject.SetActive(_gameEvent is FleetEvent);
            View.MissionSelectionInfo.SetActive(true);
        }

        /// <summary>
        /// Populates the UI with rewards for the game event.
        /// </summary>
        private void PopulateRewards()
        {
            // Clearing first keeps repeated refreshes from stacking reward objects.
            View.ClearRewards();

            GameObject item;
            RandomCache rngCache;

            switch (_gameEvent.Type)
            {
                // Mercenary events and missions each show one reward object built from the event's
                // cache. The as-cast yields null when the cache is not a RandomCache, and that
                // null is passed on to Setup.
                case GameEventType.MercenaryEvent:
                    item = View.CreateRewardObject(_gameEvent);
                    rngCache = ((FleetEvent)_gameEvent).Cache as RandomCache;
                    item.GetComponent<EventCacheReward>().Setup(rngCache);
                    View.RewardLabel.text = string.Empty;
                    break;
                case GameEventType.Mission:
                    item = View.CreateRewardObject(_gameEvent);
                    rngCache = ((Mission) _gameEvent).Cache as RandomCache;
                    item.GetComponent<EventCacheReward>().Setup(rngCache);
                    View.RewardLabel.text = string.Empty;
                    break;
                // Star missions show a text range instead of a reward object.
                case GameEventType.StarMission:
                    StarMission starMission = (StarMission) _gameEvent;
                    
                    ResourceRangeReward rewardRange = starMission.RewardRange;
                    // Before any preview exists, the multiplier falls back to the rules' minimum
                    // modifier cap. After that it is the mission's stat result for the previewed
                    // formation.
                    var resultMultiplier =
                        _displayCompleteEvent == null ? GameEventRules.StarMissionMinimumModifierCap :
                        starMission.GetStatResult(_displayCompleteEvent);
                    
                    ResourceType resourceType;
                    double resourceMin;
                    double resourceMax;
                    // The resource is the first one with a positive minimum, checked in the order
                    // metals, then gases. Otherwise crystals are used, even when the crystal
                    // minimum is zero.
                    if (rewardRange.MinReward.Metals > 0)
                    {
                        resourceType = ResourceType.METALS;
                        resourceMin = rewardRange.MinReward.Metals;
                        resourceMax = rewardRange.MaxReward.Metals;
                    }
                    else if (rewardRange.MinReward.Gases > 0)
                    {
                        resourceType = ResourceType.GASES;
                        resourceMin = rewardRange.MinReward.Gases;
                        resourceMax = rewardRange.MaxReward.Gases;
                    }
                    else
                    {
                        resourceType = ResourceType.CRYSTALS;
                        resourceMin = rewardRange.MinReward.Crystals;
                        resourceMax = rewardRange.MaxReward.Crystals;
                    }
                    
                    // Only the upper bound is scaled by the multiplier. With min 100, max 200 and
                    // multiplier 1.5, the text is the icon followed by "100 - 300".
                    var rewardText = UI_Manager.ResIcon(resourceType) + resourceMin + " - " + resourceMax * resultMultiplier;
                    
                    if (_displayCompleteEvent != null)
                    {
                        var cargoSpace = _displayCompleteEvent.Cargo.CargoSpace;
                        // Cargo is compared against the scaled maximum. In the example above, a
                        // cargo space of 250 is below 300, so the text takes the negative style
                        // and gets a capacity tooltip.
                        var allRewardsFitIntoCargo = cargoSpace >= resourceMax * resultMultiplier;
                        rewardText = UI_Manager.DefNeg(allRewardsFitIntoCargo, rewardText);

                        // Show why rewards are negative as a tooltip
                        if (!allRewardsFitIntoCargo)
                            rewardText = UI_Manager.AddTooltip(rewardText,
                                UI_Manager.Negative($"Current Cargo Capacity: {cargoSpace}"));
                    }
                    
                    View.RewardLabel.text = rewardText;
                    break;
                default:
                    // Any event type other than these three throws, so a new type needs its own
                    // case here.
                    throw new ArgumentOutOfRangeException();
            }
        }

        ///<summary>
        /// Populate the list of requirements that this event has.
        /// </summary>
        private void PopulateRequirements()
        {
            // Builds the requirement text one line per requirement. It reads
            // _displayCompleteEvent, so OnUpdateFleet must have built the preview first.
            View.ClearRequirements();

            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();

            // Requirement check: Fleet event must not be being completed
            if (EventIsBeingCompleted())
            {
                // The "already being completed" line is added only when the movement check reports
                // it, and it comes before the fleet and stat lines.
                stringBuilder.AppendLine(GetNotBeingCompletedRequirementString());
            }
            stringBuilder.AppendLine(GetFleetRequirementsString());
            stringBuilder.AppendLine(GetStatRequirementsString());
            
            View.RequirementLabel.text = stringBuilder.ToString();
        }

        /// <summary>
        /// Get a string requirement for this event being in a valid state for this player's fleet
        /// </summary>
        /// <returns></returns>
        private string GetNotBeingCompletedRequirementString()
        {
            // This method is only called after EventIsBeingCompleted is true, so the string is not
            // empty in practice. It is always styled as unfulfilled.
            var moveValidityString = EventIsBeingCompleted() ? 
                MovementValidity.EVENT_ALREADY_BEING_COMPLETED.ToString().SplitCamelCase() :
                string.Empty;

            return GetColorCodedRequirement(moveValidityString, false);
        }

        /// <summary>
        /// Get a string requirement for fleets to meet
        /// </summary>
        /// <returns></returns>
        private string GetFleetRequirementsString()
        {
            // The fulfilled flag only chooses the positive or negative style of the line.
            var unitRequirementsFulfilled = _gameEvent.FulfillsUnitRequirements(_displayCompleteEvent);
                
            var minEscortNumber = _gameEvent.GetRequiredEscortNumber(_displayCompleteEvent);
            var roleString = string.Empty;

            // Role names are joined with "/", e.g. two roles give "<role A>/<role B>".
            for (int i = 0; i < _gameEvent.RequiredUnitRoles.Length; i++)
            {
                UnitRole requiredUnitRole = _gameEvent.RequiredUnitRoles[i];

                roleString += Localize.ShipRole(requiredUnitRole);

                if (i < _gameEvent.RequiredUnitRoles.Length - 1)
                {
                    roleString += "/";
                }
            }

            var escortsString = string.Empty;
            // The escorts clause appears only when the required escort count is positive.
            if (minEscortNumber > 0)
            {
                escortsString = $" and {minEscortNumber} escorts";
            }

            // The interpolation slot holds the constant 1, so the line reads "Requires 1 <roles>
            // fleet" plus any escorts clause.
            var requirementString = $"Requires {1} {roleString} fleet{escortsString}";
            return GetColorCodedRequirement(requirementString, unitRequirementsFulfilled);
        }

        /// <summary>
        /// Gets a string requirement for minimum stat totals for this event
        /// </summary>
        /// <returns></returns>
        private string GetStatRequirementsString()
        {
            // Produces text such as "120 combined <attrib A>/<attrib B>", with the total depending
            // on the previewed event.
            var statRequirementValue = _gameEvent.GetMinimumStatTotal(_displayCompleteEvent);
            var statRequirementString = statRequirementValue + " combined ";

            var statAttribArray = _gameEvent.GetRequiredAttributes().ToArray();
            for (int i = 0; i < statAttribArray.Length; i++)
            {
                Attrib statAttrib = statAttribArray[i];

                statRequirementString += GetAttribNameString(statAttrib);

                if (i < statAttribArray.Length - 1)
                {
                    statRequirementString += "/";
                }
            }

            var areFulfilled = _gameEvent.FulfillsStatRequirements(_displayCompleteEvent);
            var awefString = $"Requires a minimum of {statRequirementString} to complete.";
            return GetColorCodedRequirement(awefString, areFulfilled);
        }

        /// <summary>
        /// Wraps the text in a positive or negative style tag, e.g.
        /// &lt;style="positive"&gt;text&lt;/style&gt; when fulfilled. The text is joined into the
        /// format string before formatting.
        /// </summary>
        private string GetColorCodedRequirement(string requirementString, bool fulfilled)
        {
            var startStyle = fulfilled ? "<style=\"positive\">":"<style=\"negative\">";
            return string.Format("{0}" + requirementString + "{1}", startStyle, "</style>");
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="FleetEvent"/> is being completed by any other
        /// Fleet on the server.
        /// </summary>
        private bool EventIsBeingCompleted()
        {
            // Depends on _displayCompleteEvent, which OnUpdateFleet assigns before
            // PopulateRequirements calls this.
            return _displayCompleteEvent.IsValid() == MovementValidity.EVENT_ALREADY_BEING_COMPLETED;
        }
        
        /// <summary>
        /// Adapter for handlers that pass a fleet; the argument is not used.
        /// </summary>
        private void OnUpdateFleet(Fleet fleet) => OnUpdateFleet();
        
        /// <summary>
        /// Updates for when the event's Complete Mission needs to be updated
        /// </summary>
        private void OnUpdateFleet()
        {
            // Rebuilds the preview and every display that depends on it. Without an event there is
            // nothing to evaluate.
            if (_gameEvent == null) return;
            
            // Remove Fleets from formation if they have no ships in them
            UnitSelectionHandler.Formation.RemoveAll(x => x.Count <= 0);
            
            // Get the starbase cell being selected
            var stationHandlerInstance = StationHandler.Instance;
            // The preview starts from the selected cell, and the station there provides the
            // bonuses.
            var cell = CellSelector.SelectedCell;
            Station station = stationHandlerInstance.At(cell.Position);

            // Create lazyload of the formation at the starbase
            Formation formation = new Formation();

            // Without a station the preview uses no speed bonus and a cost multiplier of 1, and
            // the formation stays empty.
            var speedBonus = 0;
            var costBonus = 1d;
            var completionRewardMultiplier = 1d;
            // Only when a station is on the selected cell is the selection's formation copied in.
            // The cost bonus comes from the mission duration multiplier for missions or the
            // risk-reward multiplier for fleet events. Star missions keep 1.
            if (station != null)
            {
                formation = new Formation(UnitSelectionHandler.Formation);
                speedBonus = (int) station.Stats[Attrib.MovementSpeed];
                if (_gameEvent is Mission)
                {
                    costBonus = station.Stats[Attrib.MissionDurationCostMultiplier];
                } 
                else if (_gameEvent is FleetEvent)
                {
                    costBonus = station.Stats[Attrib.EventRiskRewardMultiplier];
                }
            }
            
            // A formation with fleets goes through CompleteEvent.Create. An empty one still gets a
            // preview with zero cargo and the station bonuses, so the later code always has a
            // preview object to read.
            _displayCompleteEvent = _displayCompleteEvent = formation.Count > 0
                ? CompleteEvent.Create(formation, _gameEvent.Position, null)
                : new CompleteEvent(formation, cell.Position, _gameEvent.Position, 
                    new Cargo(0), speedBonus, costBonus, CompleteEvent.GetMovementType(_gameEvent.Type)
                );

            {
                // The movement context is attached before IsValid runs. The three populate calls
                // then all read this new preview.
                _displayCompleteEvent.Formation.SetMovementTypeContext(new MovementContext(_displayCompleteEvent));
                var validity = _displayCompleteEvent.IsValid();
                // Send starts enabled only when the requirements are met and the movement is
                // valid. The per-frame update methods later overwrite this value.
                View.SendButton.interactable = _gameEvent.FulfillsRequirements(_displayCompleteEvent) && validity == MovementValidity.VALID;
                PopulateRequirements();
                PopulateFleetSelection();
                PopulateRewards();
            }
        }

        ///<summary>
        /// Populate the selected fleets and their stats for this event.
        /// </summary>
        private void PopulateFleetSelection()
        {
            // Lists one item per fleet in the preview's formation, then shows the stat totals for
            // the event's required attributes.
            View.ClearSelected();
            Formation selectionFormation = _displayCompleteEvent.Formation;
            if (selectionFormation != null && selectionFormation.Count > 0)
            {
                foreach (Fleet fleet in selectionFormation)
                {
                    EventWindowFleet fleetItem = View.CreateSelectedFleetItem(fleet);
                    fleetItem.Setup(fleet);
                }
            }

            // Update stats
            var statAttribCategories = _gameEvent.GetRequiredAttributes().ToArray();
            var statAttribString = string.Empty;
            for (int i = 0; i < statAttribCategories.Length; i++)
            {
                Attrib statAttrib = statAttribCategories[i];

                statAttribString += GetAttribNameString(statAttrib);

                if (i < statAttribCategories.Length - 1)
                {
                    statAttribString += " / ";
                }
            }

            // These four values drive the fixed-width stat labels below. The totals come from the
            // event and the speed comes from the preview.
            var totalStat =
                _gameEvent.GetStatValue(_displayCompleteEvent.Formation);
            var minRequiredStats =
                _gameEvent.GetMinimumStatTotal(_displayCompleteEvent);
            var recommendedRequiredStats =
                _gameEvent.GetRecommendedStatTotal(_displayCompleteEvent);
            var speed =
                _displayCompleteEvent.Speed;

            View.StatMainLabel.text = statAttribString.Ternary();
            // Each number is left-padded to 10 characters so the monospaced column lines up.
            View.StatTotalLabel.text =
                FixedWidthValue(totalStat, "0.##", 10).Primary().Monospace(2.5f);
            View.StatMinLabel.text =
                FixedWidthValue(minRequiredStats, "0.##", 10).Primary().Monospace(2.5f);
            View.StatReccommendedLabel.text =
                FixedWidthValue(recommendedRequiredStats, "0.##", 10).Primary().Monospace(2.5f);
            View.StatSpeedLabel.text = FixedWidthValue(speed, "0.##", 10).Primary().Monospace(2.5f);

            // Movement penalty information at station
            if (_gameEvent is Mission mission)
            {
                View.MovementPenaltyLabel.gameObject.SetActive(true);
                // The penalty is the part of the stat result below 1. A result of 0.8 shows "20%",
                // and any result above 1 would go negative and is shown as "0%".
                var resultPercentage = (int) (100 - mission.GetStatResult(_displayCompleteEvent) * 100);
                View.MovementPenaltyValueLabel.text = string.Empty +
                                                      (resultPercentage < 0 ? 0 : resultPercentage) + "%";
            }
            else
            {
                View.MovementPenaltyLabel.gameObject.SetActive(false);
            }
        }

        private string GetAttribNameString(Attrib attrib)
        {
            // Recon scan strength gets a fixed descriptive label instead of the localized
            // attribute name.
            if (attrib == Attrib.ReconScanStrength)
            {
                return "Total Recon Scan Strength (Base + Increment)";
            }

            return Localize.GetAttributeName(attrib);
        }

        /// <summary>
        /// Left-pads a number to max characters. With format "0.##", 12.5 becomes "12.5", four
        /// characters, so six spaces are added. An empty format truncates the value to an int
        /// first. A string already max or longer is returned unchanged.
        /// </summary>
        private static string FixedWidthValue(double value, string format = "", int max = 10)
        {
            string s3;
            int i;
            string s1 = format.Length > 0 ? value.ToString(format) : (i = (int) value).ToString();
            int length = s1.Length;
            if (length >= max) return s1;
            string s2 = new string(' ', max - length);
            s3 = s2 + s1;

            return s3;
        }

        private void UpdateArtwork()
        {
            // Artwork arrives through a callback, and the sprite is set whenever the handler
            // invokes it.
            UIImageHandler.Instance.GetGameEventArtwork(_gameEvent, (sprite) =>
            {
                View.EventArtworkImage.sprite = sprite;
            });
        }

        /// <summary>
        /// Attempt to send the current selection to the game event
        /// </summary>
        public void SendFleets()
        {
            // Get the grid reference
            var cell = Cell.At(_gameEvent.Position);
            // Sends the preview's formation, not the live selection, to the event's cell with the
            // StarmissionStarted operation code, whatever the event type is.
            var formation = _displayCompleteEvent.Formation;

            //Ensures that whatever reference that was right, will work.
            Cell toCell = cell; 
            NetworkRelay.SendOperation(OperationCode.StarmissionStarted, new ParameterPair(ParameterCode.Position, toCell.Position), new ParameterPair(ParameterCode.Formation, formation));

            // The selection is cleared only after the operation has been handed to the relay.
            UnitSelectionHandler.ClearSelection();
        }

        /// <summary>
        /// Prompt to 'ignore' a fleet event. Ignoring a fleet event entirely invalidates it.
        /// </summary>
        public void IgnoreFleetEvent()
        {
            // Opens a Yes/No confirmation. Only the Yes callback acts, and it sends the
            // invalidation only when the stored event is a fleet event.
            var dialogBox = UI_PanelManager.Instance.ToggleGenericDialog();
            dialogBox.Setup(
                _ignoreEventWarningText, "Yes", "No",
                () =>
                {
                    // Send an ignore fleet event
                    if(_gameEvent is FleetEvent)
                    {
                        // Marks the event invalid on the server by id. The panel is then dismissed
                        // along with the cell selection.
                        NetworkRelay.SendOperation(OperationCode.GameEventSetToInvalid, new ParameterPair(ParameterCode.Id, _gameEvent.Id));

                        // Close the dialog box and panel
                        UI_PanelManager.Instance.DismissCurrentExclusiveWithCellSelection();
                    }
                }, null, true, true
            );
        }

        /// <summary>
        /// Opens a card picker for a fleet event and throws for any other type. The callback is
        /// evaluated on the dialog's behalf and returns a message for the current choice: no cards,
        /// no selection, no applicable effect, or a preview of the new pending time.
        /// </summary>
        public void AssignEventSpeedupCard()
        {
            var fleetEvent = _gameEvent as FleetEvent;
            if (fleetEvent == null)
                throw new ArgumentNullException($"Cannot attach a card to speed up {_gameEvent}");
            var dialog = UI_PanelManager.Instance.Show<SelectCardDialog>();
            dialog.Setup(fleetEvent, CardDuration.Pending, () =>
            {
                if (dialog.TotalCardCount == 0)
                {
                    return $"You don't have any {CardCategory.Charge} cards.";
                }

                if (dialog.SelectedCardSlot == null)
                {
                    return "Select a card.";
                }

                var card = dialog.SelectedCardSlot.CardItem.Card;
                // Only the first effect that targets ActivationDuration is used, and its modifier
                // is read as minutes.
                var pendingScaleEffect = card.Effects.FirstOrDefault(effect => effect.TargetAttribute == Attrib.ActivationDuration);

                if (pendingScaleEffect == null)
                {
                    return $"Cannot modify pending time with the selected {card.Category} card";
                }
                
                var eventName = Localize.FleetEventDescription(fleetEvent).Name;
                var timeUntilEvent = fleetEvent.ActivateTime - Starborne.Commons.StarTime.Now;
                // With 30 minutes left and a modifier of -45, the result is -15 minutes, so the
                // message says the event will activate immediately.
                var newTimeUntilEvent = timeUntilEvent + TimeSpan.FromMinutes(pendingScaleEffect.Modifier);

                var timeChangeInfo = newTimeUntilEvent.TotalMinutes >= 0
                    ? $"The new pending time will be {newTimeUntilEvent.ToStringAsTime().Monospace(2.5f)}"
                    : "This will immediately activate the event.";

                return $" Modifies the pending timer of {eventName} by {pendingScaleEffect.Modifier} minutes.\n{timeChangeInfo}";
            }, null);
        }

        /// <summary>
        /// Card picker for completing a fleet event outright, and it throws for any other type. The
        /// callback's checks run in order: card count, then selection, then whether the card can
        /// complete the event.
        /// </summary>
        public void AssignEventCompletionCard()
        {
            var fleetEvent = _gameEvent as FleetEvent;
            if (fleetEvent == null)
                throw new ArgumentNullException($"Cannot attach a card to complete {_gameEvent}");
            var dialog = UI_PanelManager.Instance.Show<SelectCardDialog>();
            dialog.Setup(fleetEvent, CardDuration.Pending, () =>
            {
                if (dialog.TotalCardCount == 0)
                {
                    return $"You don't have any {CardCategory.Charge} cards";
                }

                if (dialog.SelectedCardSlot == null)
                {
                    return $"Select a card to complete this level {fleetEvent.Level} event.";
                }

                var card = dialog.SelectedCardSlot.CardItem.Card;
                var cardName = Localize.Card(card).Name;

                // Completion eligibility is decided by the event for the specific card, not by the
                // card's category.
                if (!fleetEvent.IsCompletableWith(card))
                {
                    return $"Cannot complete the event with the selected {card.Type}";
                }

                return $"{cardName} can complete this event automatically.";
            }, null);
        }

        /// <summary>
        /// Per-frame timers for a star mission. Travel time in hours is distance divided by preview
        /// speed; e.g. distance 6 at speed 2 takes 3 hours. The arrival time is then compared with
        /// the mission's end.
        /// </summary>
        private void StarMissionLateUpdate(StarMission starMission)
        {
            string arrivalTimeString;

            // Show time until cancellable if not too late
            var serverTime = StarTime.Now;

            if (_displayCompleteEvent == null || _displayCompleteEvent.Formation == null ||
                _displayCompleteEvent.Formation.Count == 0)
            {
                arrivalTimeString = "No fleets selected.";
                View.SendButton.interactable = false;
            }
            else
            {
                // Send button is disabled if the Mission would expire before this Formation's arrival
                var destination = _displayCompleteEvent.Destination;
                var distanceFromEvent = destination.DistanceTo(_displayCompleteEvent.Position);
                var timeToComplete = distanceFromEvent / _displayCompleteEvent.Speed;
                var completionTime = serverTime.Add(TimeSpan.FromHours(timeToComplete));

                if (completionTime > starMission.TimerEnd)
                {
                    arrivalTimeString = "Will not arrive in time.";
                    View.SendButton.interactable = false;
                }
                else
                {
                    arrivalTimeString = TimeSpan.FromHours(timeToComplete).ToStringAsTime();
                    // Here send depends on the requirements alone, and it replaces the value set
                    // in OnUpdateFleet every frame.
                    View.SendButton.interactable = _gameEvent.FulfillsRequirements(_displayCompleteEvent);
                }
            }

            // The expiry countdown runs to TimerEnd whether or not fleets are selected.
            SetExpirationString((starMission.TimerEnd - serverTime).ToStringAsTime());
            SetArrivalTimeString(arrivalTimeString);
        }


        /// <summary>
        /// Specific update for when this panel is open and the event is a <see cref="FleetEvent"/>
        /// </summary>
        private void FleetEventLateUpdate(FleetEvent fleetEvent)
        {
            // Show time until cancellable if not too late
            var serverTime = StarTime.Now;

            // While Pending, the panel shows the activation countdown and a description. The
            // description is filled with the level, the pending duration in whole minutes (rounded
            // up) and the debt cap plus duration in whole hours (rounded up).
            if (_gameEvent.GetState() == GameEventState.Pending)
            {
                var durationTime = fleetEvent.ActivateTime - serverTime;
                var durationTimeSpan = GameEventRules.GetFleetEventPendingDuration(_gameEvent.Level);
                // With a 60-minute duration and a 120-minute cap, the result is 180 minutes, shown
                // as 3 hours.
                var durationTimeDebtSpan = TimeSpan.FromMinutes(GameEventRules.FleetEventPendingTimeDebtCapInMinutes + durationTimeSpan.TotalMinutes);


                View.PendingTextLabel.text = $"Active in: {durationTime.ToStringAsTime()}\n\n<size=12>{"event_panel_click_slot_pending".Loc(false)}</size>";
                View.PendingMercenaryDescriptionLabel.text = string.Format("event_panel_pending_mercenary_description".Loc(false), _gameEvent.Level, Math.Ceiling(durationTimeSpan.TotalMinutes), Math.Ceiling(durationTimeDebtSpan.TotalHours));
            }
            else if (_gameEvent.GetState() == GameEventState.Active)
            {
                string arrivalTimeString;

                if (_displayCompleteEvent == null || _displayCompleteEvent.Formation == null ||
                    _displayCompleteEvent.Formation.Count == 0)
                {
                    arrivalTimeString = "No fleets selected.";
                    View.SendButton.interactable = false;
                }
                else
                {
                    // Send button is disabled if the FleetEvent would expire before this Formation's arrival
                    var destination = _displayCompleteEvent.Destination;
                    var distanceFromEvent = destination.DistanceTo(_displayCompleteEvent.Position);
                    var timeToComplete = distanceFromEvent / _displayCompleteEvent.Speed;
                    var completionTime = serverTime.Add(TimeSpan.FromHours(timeToComplete));

                    // For an active fleet event, both the arrival deadline and the expiry
                    // countdown are measured against ActivateTime.
                    if (completionTime > fleetEvent.ActivateTime)
                    {
                        arrivalTimeString = "Will not arrive in time.";
                        View.SendButton.interactable = false;
                    }
                    else
                    {
                        arrivalTimeString = TimeSpan.FromHours(timeToComplete).ToStringAsTime();
                        // The flag is true when another fleet is already completing the event, so
                        // send is enabled only when it is false and the requirements are met.
                        var moveValidityGood = _displayCompleteEvent.IsValid() == MovementValidity.EVENT_ALREADY_BEING_COMPLETED;
                        View.SendButton.interactable =
                            !moveValidityGood && _gameEvent.FulfillsRequirements(_displayCompleteEvent);
                    }
                }

                var expiresInTimeSpan = fleetEvent.ActivateTime - serverTime;
                SetExpirationString(expiresInTimeSpan.ToStringAsTime());
                SetArrivalTimeString(arrivalTimeString);
            }
        }

        /// <summary>
        /// Specific update for when this panel is open and the event is a <see cref="Mission"/>
        /// </summary>
        private void MissionLateUpdate(Mission mission)
        {
            // Missions have no deadline here, so only the arrival time is shown. The expiry label
            // was hidden in Setup.
            string arrivalTimeString;
            if (_displayCompleteEvent == null || _displayCompleteEvent.Formation == null ||
                _displayCompleteEvent.Formation.Count == 0)
            {
                arrivalTimeString = "No fleets selected.";
                View.SendButton.interactable = false;
            }
            else
            {
                var destination = _displayCompleteEvent.Destination;
                var distanceFromEvent = destination.DistanceTo(_displayCompleteEvent.Position);
                var timeToComplete = distanceFromEvent / _displayCompleteEvent.Speed;
                arrivalTimeString = TimeSpan.FromHours(timeToComplete).ToStringAsTime();

                // Send button is disabled if the Formation fails to fulfill the Mission requirements.
                var moveValidityGood = _displayCompleteEvent.IsValid() == MovementValidity.EVENT_ALREADY_BEING_COMPLETED;
                View.SendButton.interactable =
                    !moveValidityGood && _gameEvent.FulfillsRequirements(_displayCompleteEvent);
            }

            SetArrivalTimeString(arrivalTimeString);
        }
        
        private void SetExpirationString(string expiresString)
        {
            View.TimeUntilExpiresValueLabel.text = expiresString;
        }
        private void SetArrivalTimeString(string toCompleteString)
        {
            View.TimeToCompleteLabel.text = toCompleteString;
        }
        #endregion

        /// <summary>
        /// Handles both updates and removals. A matching event is looked up again at its position.
        /// If something is still there, it becomes the shown event and the panel redraws. Otherwise
        /// the panel closes and the stored event is cleared.
        /// </summary>
        private void OnGameEventChanged(GameEvent gameEvent)
        {
            if(_gameEvent == null)
            {
                return;
            }
            if (gameEvent.Id == _gameEvent.Id)
            {
                GameEvent mission = GameEventManager.GetAt(gameEvent.Position);
                if (mission != null)
                {
                    _gameEvent = mission;
                    RefreshWindow();
                }
                else
                {
                    UI_PanelManager.Instance.Dismiss(gameObject);
                    _gameEvent = null;
                }
            }
        }

        /// <summary>
        /// Station cards change the stats used for the preview's bonuses, so the panel redraws only
        /// when the changed station is on the selected cell.
        /// </summary>
        private void OnStationCardsChanged(Station station, AttachedCard attachedCard)
        {
            // If the Station that had its Cards changed is the selected Cell, update the Requirements and Rewards
            if (CellSelector.SelectedCell.Position == station.Position)
            {
                RefreshWindow();
            }
        }
    }
}
