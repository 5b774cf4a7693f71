/*
 * Shows details for the board cell under the pointer and builds the per-display-mode context
 * toggles that switch map overlays. Update counts time and, while the pointer is over the board,
 * OnHoverBoard calls Refresh. Refresh reads the pointer cell, draws coordinate labels around it,
 * builds tooltip text from claim, harvest, vision, point-of-interest and debug sections, and fills
 * the context panel. When the display mode changes, SetModeToggles destroys and rebuilds the
 * toggle groups from state kept per toggle name and per mode, which is read from and written to
 * PlayerPrefs as JSON. World-anchored labels are pooled per group id and moved to screen space on
 * each camera update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Assets.Code.Components.Interface;
using Assets.Code.Components.Renderers;
using Assets.Code.Components.Renderers.CellColor;
using Assets.Code.ClientModel.Handlers;
using Assets.UI_Resources.UI_Scripts.Handlers;
using Assets.UI_Resources.UI_Scripts.Panels.ToolTip;
using Newtonsoft.Json;
using Prosper;
using Prosper.Board;
using Prosper.Commons.Entities.Claims;
using Prosper.Commons.Managers;
using Prosper.Entities.Outposts;
using Prosper.Entities.Stations;
using Prosper.GamePieces.Structures;
using Starborne.Client.Assets.Code.ClientModel.Handlers;
using Starborne.Client.Handlers;
using Starborne.Commons.Detection;
using Starborne.Commons.Entities.PointsOfInterest;
using Assets.Code.GameStateManagement;
using DravaRix;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class CellInformationPresenter : SingletonMonoBehaviour<CellInformationPresenter>
    {
        /// <summary>
        /// Pools of world-anchored labels keyed by group id; the coordinate labels use the hash
        /// code of _displayCoordinatesKey as their id. Pools only grow, and unused entries are
        /// hidden rather than destroyed.
        /// </summary>
        private readonly Dictionary<int, List<AnchoredLabel>> _anchoredLabels = new Dictionary<int, List<AnchoredLabel>>();
        private CellInformation _view;
        /// <summary>
        /// Cell shown by the last Refresh; OnHoverBoard compares it with the pointer cell to decide
        /// whether to refresh again.
        /// </summary>
        private Cell _cell;
        /// <summary>
        /// Seconds since the last Refresh; Update adds to it every frame, even while the pointer is
        /// over UI, and Refresh resets it to zero.
        /// </summary>
        private float _elapsedTimeSinceUpdateMap;
        /// <summary>
        /// Refresh interval in seconds while the pointer stays on one cell, so about ten refreshes
        /// per second.
        /// </summary>
        private const float _updateDelta = 0.1f;
        /// <summary>
        /// Tooltip text this presenter last produced; OnEnterUi compares it with the tooltip on
        /// screen.
        /// </summary>
        private string _lastToolTip = string.Empty;

        /// <summary>
        /// On/off states of the independent toggles, keyed by toggle name, with one slot per
        /// display mode indexed by the mode's integer value.
        /// </summary>
        private Dictionary<string, bool[]> _nonExclusiveToggleStates;
        /// <summary>
        /// Selected index of each exclusive group, keyed by group name, one slot per display mode;
        /// -1 means nothing is selected.
        /// </summary>
        private Dictionary<string, int[]> _exclusiveToggleStates;
        private const string _nonExclusiveToggleStatesPrefKey = "NonExclusiveToggleStatesPrefs";
        private const string _exclusiveToggleStatesPrefKey = "ExclusiveToggleStatesPrefs";
        /// <summary>
        /// Coordinate labels are drawn for offsets -5 to 4 along each axis, skipping zero.
        /// </summary>
        private const int _cellCoordinateRadius = 5;

        private const string _displayStrategicPointsKey = "StrategicPoints";
        private const string _displayCoordinatesKey = "Coordinates";
        private const string _displaySectorsKey = "Sectors";
        private const string _displayPoiGroupKey = "PointsOfInterestGroup";
        private const string _displayAllianceInfoGroupKey = "AllianceInfoGroup";
        


        public CellInformation View
        {
            // Fetches the CellInformation component on first use and caches it.
            get { return _view ?? (_view = GetComponent<CellInformation>()); }
        }

        protected void OnEnable()
        {
            // Each subscription here is removed in OnDisable, so a disabled presenter no longer
            // reacts to pointer, camera or display-mode events.
            BoardRaycaster.OnEnterUi += OnEnterUi;
            BoardRaycaster.OnExitUi += OnExitUi;
            SingletonMonoBehaviour<RtsCamera>.Instance.OnCameraUpdated += UpdateAnchoredLabelPositions;
            SingletonSerializedMonoBehaviour<DisplayStateManager>.Instance.DisplayModeChanged += SetModeToggles;
        }

        protected void OnDisable()
        {
            BoardRaycaster.OnEnterUi -= OnEnterUi;
            BoardRaycaster.OnExitUi -= OnExitUi;
            SingletonMonoBehaviour<RtsCamera>.Instance.OnCameraUpdated -= UpdateAnchoredLabelPositions;
            SingletonSerializedMonoBehaviour<DisplayStateManager>.Instance.DisplayModeChanged -= SetModeToggles;
        }

        protected void Update()
        {
            _elapsedTimeSinceUpdateMap += Time.deltaTime;
            // Over UI the hover refresh is skipped; OnExitUi refreshes as soon as the pointer
            // returns to the board.
            if (BoardRaycaster.IsOverUI)
            {
                return;
            }
            OnHoverBoard();
        }

        private void SetModeToggles(DisplayModeType mode)
        {
            // Toggles are only built during play; outside it, the current toggles stay as they
            // are.
            if (SingletonMonoBehaviour<GameStateManager>.Instance.GameState != GameState.Playing)
            {
                return;
            }

            // Setup must run before any GetToggleState or GetExclusiveToggleIndex call below,
            // because those read dictionaries that Setup creates.
            Setup();
            
            // Unity defers Destroy to the end of the frame, so the old toggles are still children
            // of the container while the new groups are added.
            ClearContextToggles();

            //  nonexclusivegroup 
            //      - strategic points
            //      - hexcoord
            //      - sector ownership
            SetContextToggleGroup(new[]
                {
                    Extras.Secondary("Display Strategic points"),
                    Extras.Secondary("Display Coordinates"),
                    Extras.Secondary("Display Sectors"),
                },
                new UnityAction<bool>[]
                {
                    state =>
                    {
                        // Each action saves its new state under the mode this group was built for,
                        // and then applies it.
                        SetToggleState(_displayStrategicPointsKey, mode, state);
                        SingletonMonoBehaviour<MapWidgetGenerator>.Instance.ToggleStrategicHexes(state);
                    },
                   state =>
                    {
                        SetToggleState(_displayCoordinatesKey, mode, state);
                        // Turning coordinates on only saves the state; the labels are drawn on the
                        // next Refresh, which checks this toggle and the camera distance.
                        if (!state)
                        {
                            HideAnchoredLabels(_displayCoordinatesKey.GetHashCode());
                        }
                    },
                    state =>
                    {
                        SetToggleState(_displaySectorsKey, mode, state);
                        SingletonSerializedMonoBehaviour<ClaimPainter>.Instance.SectorPainter.GetComponent<StateActivation>().Toggle(state);
                        SingletonMonoBehaviour<MapWidgetGenerator>.Instance.ToggleZoneObjects(state);
                    },
                },
                new[]
                {
                   GetToggleState(_displayStrategicPointsKey, mode),
                   GetToggleState(_displayCoordinatesKey, mode),
                   GetToggleState(_displaySectorsKey, mode),
                }
            );

            // The two limits that are read but unused below take part in no label text.
            int maxBattles = GameRules.MaxTopBattlesOfGame;
            int maxRecentBattles = GameRules.MaxTopRecentBattles;
            int newBattleMinutes = GameRules.NumMinutesForTopRecentBattles;
            int newKillMinutes = GameRules.NumMinutesForDestroyedStations;

            // poi group
            //      - recentActivity
            //      - overTimeTopBattles
            //      - topPlayerRankings
            SetExclusiveContextToggleGroup(new[]
                {
                    Extras.Secondary("Recent Activity"),
                    Extras.Secondary(string.Format("Top {0} Battles (all-time)", maxBattles)),
                    Extras.Secondary("Top 10 Players & Rankings (Disabled)"),
                },
                new UnityAction<bool>[]
                {
                    state =>
                    {
                        PointOfInterestHandler.Instance.TogglePoi(state, PointOfInterestType.DestroyedStation);
                    },
                    state =>
                    {
                        PointOfInterestHandler.Instance.TogglePoi(state, PointOfInterestType.TopBattle);
                    },
                    state =>
                    {
                    },
                },
                GetExclusiveToggleIndex(_displayPoiGroupKey, mode),
                true,
                _displayPoiGroupKey);



            switch (mode)
            {
                case DisplayModeType.StandardMode:
                    break;
                case DisplayModeType.ExplorationMode:
                    break;
                case DisplayModeType.ResourceMode:
                    break;
                case DisplayModeType.PoliticalMode:
                    // alliance group
                    //      - display alliance colors
                    //      - display rivalries
                    SetExclusiveContextToggleGroup(new[]
                        {
                            Extras.Secondary("Display alliance colors"),
                            Extras.Secondary("Display alliance rivalries")
                        },
                        new UnityAction<bool>[]
                        {
                            state =>
                            {
                                // Only the toggle being switched on acts; the one switched off
                                // does nothing, since turning on the other option activates its
                                // own painter.
                                if (!state) return;
                                SingletonSerializedMonoBehaviour<PoliticalPainter>.Instance.ActivateAllianceColorPainter();
                            },
                            state =>
                            {
                                if (!state) return;
                                SingletonSerializedMonoBehaviour<PoliticalPainter>.Instance.ActivateRivalryPainter();
                            }
                        },
                        GetExclusiveToggleIndex(_displayAllianceInfoGroupKey, mode),
                        false,
                        _displayAllianceInfoGroupKey);
                    break;
                default:
                    // Any mode without a case here stops the rebuild after the shared groups are
                    // built.
                    throw new ArgumentOutOfRangeException("mode", mode, null);
            }
        }

        private void ClearContextToggles()
        {
            // Removes every child of the container, including groups built for the previous mode.
            foreach(Transform toggleTransform in View.ContextTogglesContainer)
            {
                Destroy(toggleTransform.gameObject);
            }
        }

        /// <summary>
        /// Builds one group of independent toggles. The three arrays must match in length, or an
        /// exception is thrown before anything is created.
        /// </summary>
        private void SetContextToggleGroup(string[] content, UnityAction<bool>[] actions, bool[] states)
        {
            if (content.Length != actions.Length)
            {
                throw new Exception("Misconfiguration of SetContextToggles");
            }
            if (content.Length != states.Length)
            {
                throw new Exception("Misconfiguration of SetContextToggles");
            }

            var toggleGroup = Instantiate(View.ToggleGroupTemplate, View.ContextTogglesContainer, false);
            toggleGroup.SetActive(true);
            for(int i = 0; i < content.Length; ++i)
            {
                var contextToggle = Instantiate(View.ToggleTemplate, toggleGroup.transform, false);
                contextToggle.gameObject.SetActive(true);
                contextToggle.gameObject.GetComponentInChildren<TextMeshProUGUI>().text = content[i];
                // The listener is added before isOn is set, so the assignment itself fires the
                // action if it changes the value.
                contextToggle.onValueChanged.AddListener(actions[i]);
                contextToggle.isOn = states[i];
                // Also fires the action with the current state, so the overlay matches the saved
                // state even when the assignment changed nothing. When the assignment did change
                // the value, the action runs twice.
                contextToggle.onValueChanged.Invoke(contextToggle.isOn);
            }
        }

        /// <summary>
        /// Loads toggle states lazily, once per dictionary. With no saved prefs it seeds defaults,
        /// and each seeding call also writes the prefs.
        /// </summary>
        private void Setup()
        {
            if (_exclusiveToggleStates == null)
            {
                if (PlayerPrefs.HasKey(_exclusiveToggleStatesPrefKey))
                {
                    _exclusiveToggleStates = JsonConvert.DeserializeObject<Dictionary<string, int[]>>(PlayerPrefs.GetString(_exclusiveToggleStatesPrefKey));
                }
                else
                {
                    _exclusiveToggleStates = new Dictionary<string, int[]>();
                    // Defaults: the point-of-interest group starts on its first entry in standard
                    // mode, and the alliance group on its first entry in political mode; all other
                    // slots are -1.
                    SetExclusiveToggleIndex(_displayPoiGroupKey, DisplayModeType.StandardMode, 0);
                    SetExclusiveToggleIndex(_displayAllianceInfoGroupKey, DisplayModeType.PoliticalMode, 0);
                }
            }

            if (_nonExclusiveToggleStates == null)
            {
                if (PlayerPrefs.HasKey(_nonExclusiveToggleStatesPrefKey))
                {
                    _nonExclusiveToggleStates = JsonConvert.DeserializeObject<Dictionary<string, bool[]>>(PlayerPrefs.GetString(_nonExclusiveToggleStatesPrefKey));
                }
                else
                {
                    _nonExclusiveToggleStates = new Dictionary<string, bool[]>();
                    // Defaults: coordinates off and sectors on in standard mode; in other modes
                    // both start false, because a new bool array is all false.
                    SetToggleState(_displayCoordinatesKey, DisplayModeType.StandardMode, false);
                    SetToggleState(_displaySectorsKey, DisplayModeType.StandardMode, true);
                }
            }
        }

        /// <summary>
        /// Builds a group of mutually exclusive toggles. selectedIndex -1 means none is selected,
        /// and a non-null groupKey makes each selection persist under that key.
        /// </summary>
        private void SetExclusiveContextToggleGroup(string[] content, UnityAction<bool>[] actions, int selectedIndex = -1, bool allowSwitchOff = false, string groupKey = null)
        {
            if (content.Length != actions.Length)
            {
                throw new Exception("Misconfiguration of SetContextToggles");
            }

            var toggleGroup = Instantiate(View.ToggleGroupTemplate, View.ContextTogglesContainer, false);
            toggleGroup.SetActive(true);
            var toggleGroupComponent = toggleGroup.AddComponent<ToggleGroup>();
            // Switch-off stays allowed while the toggles are built, so toggles that start off are
            // not forced on by the group. The caller's setting is applied at the end.
            toggleGroupComponent.allowSwitchOff = true;
            if (!allowSwitchOff && selectedIndex == -1)
            {
                // A group that cannot be empty but has no saved choice starts on its first entry.
                selectedIndex = 0;
            }
            for (int i = 0; i < content.Length; ++i)
            {
                var contextToggle = Instantiate(View.ToggleTemplate, toggleGroup.transform, false);
                contextToggle.gameObject.SetActive(true);
                contextToggle.gameObject.GetComponentInChildren<TextMeshProUGUI>().text = content[i];
                contextToggle.group = toggleGroupComponent;
                // isOn is set before any listener is added, so this assignment triggers no action;
                // the explicit Invoke below does that.
                contextToggle.isOn = i == selectedIndex;
                contextToggle.onValueChanged.AddListener(actions[i]);
                if (groupKey != null)
                {
                    // Copies the loop variable so each closure stores its own index.
                    int index = i;
                    contextToggle.onValueChanged.AddListener(state =>
                    {
                        if (state)
                        {
                            // Stores under the display mode that is current when the toggle fires,
                            // not under the mode the group was built for.
                            SetExclusiveToggleIndex(groupKey, SingletonSerializedMonoBehaviour<DisplayStateManager>.Instance.CurrentDisplayMode, index);
                        }
                        // in AllowSwitchOff mode no toggle may be selected
                        else if (!toggleGroupComponent.AnyTogglesOn())
                        {
                            // Example during the build with selectedIndex 2: toggle 0 fires off
                            // while no other toggle is registered, so -1 is stored; then toggle 2
                            // fires on and stores 2, which is the final value.
                            SetExclusiveToggleIndex(groupKey, SingletonSerializedMonoBehaviour<DisplayStateManager>.Instance.CurrentDisplayMode, -1);
                        }
                    });
                }
                // Runs every action once with its initial state, so toggles that start off also
                // clear their overlay.
                contextToggle.onValueChanged.Invoke(contextToggle.isOn);
            }
            toggleGroupComponent.allowSwitchOff = allowSwitchOff;
        }

        /// <summary>
        /// Records one toggle's state for one mode and writes the whole dictionary to PlayerPrefs
        /// at once.
        /// </summary>
        private void SetToggleState(string toggleName, DisplayModeType mode, bool state)
        {
            if (!_nonExclusiveToggleStates.ContainsKey(toggleName))
            {
                // One slot per DisplayModeType name, indexed by (int)mode; this matches only while
                // the enum values run from zero without gaps.
                _nonExclusiveToggleStates.Add(toggleName, new bool[Enum.GetNames(typeof(DisplayModeType)).Length]);
            }
            _nonExclusiveToggleStates[toggleName][(int)mode] = state;
            PlayerPrefs.SetString(_nonExclusiveToggleStatesPrefKey, JsonConvert.SerializeObject(_nonExclusiveToggleStates));
            PlayerPrefs.Save();
        }

        /// <summary>
        /// A toggle with no saved entry reads as off.
        /// </summary>
        private bool GetToggleState(string toggleName, DisplayModeType mode)
        {
            if (!_nonExclusiveToggleStates.ContainsKey(toggleName))
            {
                return false;
            }
            return _nonExclusiveToggleStates[toggleName][(int)mode];
        }

        private void SetExclusiveToggleIndex(string toggleGroupName, DisplayModeType mode, int index)
        {
            if (!_exclusiveToggleStates.ContainsKey(toggleGroupName))
            {
                // New groups start with -1 in every mode slot, so modes never set read as "nothing
                // selected".
                var states = new int[Enum.GetNames(typeof(DisplayModeType)).Length];
                for (int i = 0; i < states.Length; ++i)
                {
                    states[i] = -1;
                }
                _exclusiveToggleStates.Add(toggleGroupName, states);
            }
            _exclusiveToggleStates[toggleGroupName][(int)mode] = index;
            PlayerPrefs.SetString(_exclusiveToggleStatesPrefKey, JsonConvert.SerializeObject(_exclusiveToggleStates));
            PlayerPrefs.Save();
        }

        private int GetExclusiveToggleIndex(string toggleGroupName, DisplayModeType mode)
        {
            // Unknown groups also read as -1.
            return _exclusiveToggleStates.ContainsKey(toggleGroupName) ? _exclusiveToggleStates[toggleGroupName][(int) mode] : -1;
        }

        /// <summary>
        /// Ensures a group's pool holds at least count labels. Example: a pool of 10 asked for 19
        /// gets 9 new labels; asked for 5, it stays at 10.
        /// </summary>
        private void UpdateAnchoredLabelPool(int count, int groupId)
        {
            if (!_anchoredLabels.ContainsKey(groupId))
            {
                _anchoredLabels.Add(groupId, new List<AnchoredLabel>());
            }
            var labels = _anchoredLabels[groupId];

            if (labels.Count >= count)
            {
                return;
            }
            int inc = count - labels.Count;
            for (int i = 0; i < inc; ++i)
            {
                labels.Add(new AnchoredLabel());
            }
        }

        public void UpdateAnchoredLabelPositions()
        {
            // Skips the update when the camera singleton is missing or already destroyed.
            if (!SingletonMonoBehaviour<RtsCamera>.Instance)
            {
                return;
            }
            Camera cam = SingletonMonoBehaviour<RtsCamera>.Instance.MainCam;
            foreach (var labels in _anchoredLabels.Values)
            {
                foreach (AnchoredLabel label in labels)
                {
                    // Hidden labels keep their old screen position; they are moved again once
                    // shown and the camera next updates.
                    if (!label.Label.gameObject.activeSelf)
                    {
                        continue;
                    }
                    // A negative dot product means the anchor lies behind the camera plane, where
                    // WorldToScreenPoint would give a mirrored position.
                    if (Vector3.Dot(cam.transform.forward, label.Position - cam.transform.position) < 0f)
                    {
                        // behind the camera, send off-screen
                        label.Label.rectTransform.position = Vector3.up * 100000f;
                        continue;
                    }
                    Vector3 screenPos = cam.WorldToScreenPoint(label.Position);
                    // Fixes the depth at 1 before conversion, so the UI position does not depend
                    // on the anchor's distance from the camera.
                    screenPos.z = 1f;
                    label.Label.rectTransform.position = UI_Camera.ToWorld(screenPos);
                }
            }
        }

        /// <summary>
        /// Shows content[i] at positions[i] for one group, reusing pooled labels. This method does
        /// not move labels on screen; UpdateAnchoredLabelPositions does that.
        /// </summary>
        public void ShowAnchoredLabels(string[] content, Vector3[] positions, int groupId = 0)
        {
            if (content.Length != positions.Length)
            {
                throw new Exception("Misconfiguration of ShowAnchoredLabels");
            }
            UpdateAnchoredLabelPool(content.Length, groupId);
            // Loops over the whole pool, not just content, so labels left over from a longer
            // earlier call are hidden and cleared.
            for (int i = 0; i < _anchoredLabels[groupId].Count; ++i)
            {
                var label = _anchoredLabels[groupId][i];
                if (i < content.Length)
                {
                    label.Label.gameObject.SetActive(true);
                    label.Label.text = content[i];
                    label.Position = positions[i];
                }
                else
                {
                    label.Label.gameObject.SetActive(false);
                    label.Label.text = string.Empty;
                    label.Position = Vector3.zero;
                }
            }
        }

        /// <summary>
        /// Hides labels but keeps their text and positions.
        /// </summary>
        public void HideAllAnchoredLabels()
        {
            foreach (int groupId in _anchoredLabels.Keys)
            {
                HideAnchoredLabels(groupId);
            }
        }

        public void HideAnchoredLabels(int groupId)
        {
            if (!_anchoredLabels.ContainsKey(groupId))
            {
                return;
            }

            foreach (var label in _anchoredLabels[groupId])
            {
                label.Label.gameObject.SetActive(false);
            }
        }

        private void UpdateContextPanelInfo()
        {
            View.Header.text = string.Empty;
            string tooltip = string.Format(
                    "ESA protection ends in \n<size=+2>{0}</size>\n\n",
                    Reports.IntervalTime(Prosper.Player.Me.ProtectionTimeSpan()));
            // The protection countdown is shown only when the view enables it and the local player
            // is still protected; otherwise the label is emptied.
            View.CellInfoLabel.text = !_view.DisplayProtectionStatus || !Prosper.Player.Me.IsProtected() ? string.Empty
                                                   : UI_Manager.Primary(tooltip);
            
            View.FleetOpsInfoLabel.text = SingletonMonoBehaviour<FleetOperationHandler>.Instance.FleetOpCellInfo();
        }

        /// <summary>
        /// Builds 19 labels: the cell itself at full size, then nine along Q and nine along R. Each
        /// axis covers i from -5 to 4 without 0, at Q - i or R - i.
        /// </summary>
        private void UpdateCellCoordinateLabels(Cell cell)
        {
            List<string> labels = new List<string>();
            List<Vector3> positions = new List<Vector3>();

            labels.Add(UI_Manager.Primary(cell.Position.ToString()));
            positions.Add(cell.Position.ToVector3());
            for (int i = - _cellCoordinateRadius; i < _cellCoordinateRadius; i++)
            {
                if (i == 0) continue;
                var coord = new HexIndex(cell.Position.Q - i, cell.Position.R);
                // Alpha is 1 - |(i + 1) / 5|. Example: i = -5 gives 0.2, i = -1 gives 1, i = 1
                // gives 0.6, and i = 4 gives 0.
                labels.Add(Extras.Alpha(Extras.Size(coord.ToString(), "12"), 1 - Mathf.Abs((i + 1) / (float)_cellCoordinateRadius)));
                positions.Add(coord.ToVector3());
            }
            for (int i = - _cellCoordinateRadius; i < _cellCoordinateRadius; i++)
            {
                if (i == 0) continue;
                var coord = new HexIndex(cell.Position.Q, cell.Position.R - i);
                labels.Add(Extras.Alpha(Extras.Size(coord.ToString(), "12"), 1 - Mathf.Abs((i + 1) / (float)_cellCoordinateRadius)));
                positions.Add(coord.ToVector3());
            }
            ShowAnchoredLabels(labels.ToArray(), positions.ToArray(), _displayCoordinatesKey.GetHashCode());
        }

        /// <summary>
        /// Section order: owner, harvest, vision, a blank line if any of those wrote text, then the
        /// cell position, points of interest and, in debug mode, outpost, station and ids.
        /// </summary>
        private string TooltipContent(Cell cell)
        {
            StringBuilder sb = new StringBuilder();
            GetOwnerString(sb);
            GetContentString(sb);
            GetVisionString(sb);
            if (!string.IsNullOrEmpty(sb.ToString()))
            {
                sb.AppendLine();
            }

            if (cell.ContentType.Type != ContentType.None)
            {
                sb.AppendLine(string.Format("{0}: {1}", cell.Position, cell.ContentType.Name));
            }
            else if(!GetToggleState(_displayCoordinatesKey, SingletonSerializedMonoBehaviour<DisplayStateManager>.Instance.CurrentDisplayMode))
            {
                sb.AppendLine(string.Format("{0}", cell.Position));
            }
            string cellInfo = PointOfInterestHandler.Instance.GetPointsOfInterestTextAt(_cell.Position);
            if (!string.IsNullOrEmpty(cellInfo))
            {
                sb.AppendLine("\n" + cellInfo);
            }

            if (DebugDetails.DetailsEnabled)
            {
                GetOutpostString(sb);
                GetStationString(sb);
                GetDebugString(sb);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Writes nothing for unclaimed cells. An owned cell lists the owner, marked when NPC, with
        /// its strength; otherwise a conflict lists the dominant claimants.
        /// </summary>
        private void GetOwnerString(StringBuilder sb)
        {
            ClaimInfo claim = ClaimManager.At(_cell.Position);
            if (!claim.HasClaimants())
            {
                return;
            }
            if (claim.HasOwner())
            {
                string addIfNpc = claim.Owner().IsNpc ? " (<style=primary><b>NPC</b></style>)" : string.Empty;
                sb.Append(string.Format("Owner: {0} ({1})", claim.Owner().Name + addIfNpc, claim.StrengthOf(claim.Owner())));
                if (claim.Owner() != PlayerManager.Me)
                {
                    // Your own strength is added only when you are not the owner and hold a
                    // positive claim.
                    int strength = claim.StrengthOf(PlayerManager.Me);
                    if (strength > 0)
                    {
                        sb.AppendLine(string.Format("Your Claim Strength: {0}", strength));
                    }
                }
            }
            else if (claim.HasConflict())
            {
                sb.Append("In conflict (");
                int joinCount = 0;
                int claimantCount = claim.ClaimantIdsDominant().Count();
                foreach (Prosper.Player player in claim.ClaimantsDominant())
                {
                    sb.Append(player.Name + ": " + claim.StrengthOf(player));
                    ++joinCount;
                    // Joins the names with commas and a final ampersand. Example with A, B and C:
                    // after A, 1 < 2 gives ", "; after B, 2 is not < 2 so " & " follows; after C
                    // no separator, giving "A: x, B: y & C: z".
                    if (joinCount < claimantCount)
                    {
                        sb.Append(joinCount < claimantCount - 1 ? ", " : " & ");
                    }
                }
                sb.AppendLine();
            }
        }

        private void GetOutpostString(StringBuilder sb)
        {
            Outpost outpost = _cell.Outpost;
            if (outpost == null)
            {
                return;
            }
            // Pads single-digit levels to two digits: level 7 prints L-07 and level 12 prints
            // L-12.
            sb.Append(string.Format("<style=primary>{0}</style> L-{1}", outpost.Definition.Name, (outpost.Level < 10 ? "0" : string.Empty) + outpost.Level));
            if (outpost.Station != null)
            {
                sb.Append(string.Format(" (<style=primary>{0}</style>)", outpost.Station.Name));
            }
            sb.AppendLine();

            // Trade posts show no state lines. Other outposts show their state as positive when
            // operational and negative otherwise.
            if (outpost.OPType != OutpostType.TradePost)
            {
                if (outpost.IsOperational)
                {
                    sb.AppendLine(string.Format(" - <style=positive>{0}</style>", outpost.State));
                    // Building bonuses appear only for outposts owned by the local player. Each
                    // newline gets a " - " prefix so every bonus prints as a list line.
                    if (outpost.Owner == PlayerHandler.Instance.Me)
                    {
                        string buildingBonuses = outpost.PropertiesToString();
                        buildingBonuses = buildingBonuses.Replace("\n", "\n - ");
                        sb.AppendLine(string.Format(" - {0}", buildingBonuses));
                    }
                }
                else
                {
                    sb.AppendLine(string.Format(" - <style=negative>{0}</style>", outpost.State));
                }
            }
        }

        private void GetStationString(StringBuilder sb)
        {
            Station station = _cell.Station;
            if (station == null)
            {
                return;
            }
            // Prints the level plus one after a fixed "0": level 2 prints L-03.
            sb.Append(string.Format("<style=primary>{0}</style> L-0{1}", station.Name, station.Level + 1));
            // The influence contribution is cast to int, so its fraction is truncated.
            sb.AppendLine(string.Format(" (<style=secondary>{0}</style>)", (int)station.InfluenceYieldContribution));
            // The out-of-supply warning is shown only for the local player's own stations.
            if (station.Owner == Prosper.Player.Me && station.IsOutOfSupply)
            {
                sb.AppendLine(Extras.Negative("out of supply"));
            }
            GetDefenderString(sb);
        }

        private void GetVisionString(StringBuilder sb)
        {
            double structureVision = VisionHandler.Instance.GetVisionFor(PlayerManager.Me, _cell.Position, VisionLayer.Structure);
            double fleetVision = VisionHandler.Instance.GetVisionFor(PlayerManager.Me, _cell.Position, VisionLayer.Fleet);

            // The "Scan strength" heading is written only when at least one layer has vision above
            // zero, and each layer gets its own line only when positive.
            if (structureVision > 0.0 || fleetVision > 0.0)
            {
                sb.AppendLine().AppendLine("Scan strength");
            }

            if (structureVision > 0.0)
            {
                sb.AppendLine("- Structure: " + structureVision);
            }
            if (fleetVision > 0.0)
            {
                sb.AppendLine("- Mission: " + fleetVision);
            }
        }

        private void GetContentString(StringBuilder sb)
        {
            HarvestValue hValue = HarvestValueHelper.GetHarvestValue(_cell);
            // Harvest details are added only when the cell's total harvest value is positive.
            if (hValue.GetTotal() > 0)
            {
                sb.AppendLine().AppendLine(UI_Manager.Harvest(hValue));
            }
        }

        private void GetDefenderString(StringBuilder sb)
        {
            Outpost outpost = _cell.Outpost;
            // Needs both an outpost and a station attached to it, and names that station.
            if (outpost == null || outpost.Station == null)
            {
                return;
            }
            sb.AppendLine("Defended by " + outpost.Station.Name);
        }

        private void GetDebugString(StringBuilder sb)
        {
            // Debug ids are written only for cells with an owner set.
            if (!_cell.HasOwner || _cell.Owner == null)
            {
                return;
            }
            sb.AppendLine(string.Format("<style=primary>OwnerId:</style> {0}", _cell.Owner.Id));
            sb.AppendLine(string.Format("<style=primary>EmpireId:</style> {0}", _cell.Owner.Empire.Id));
            var alliance = _cell.Owner.Alliance();
            if (alliance != null)
            {
                sb.AppendLine(string.Format("<style=primary>AllianceId:</style> {0}", alliance.Id));
            }
            IStructure structure = _cell.Structure;
            if (structure != null)
            {
                sb.AppendLine(string.Format("<style=primary>StructureId:</style> {0}", _cell.Structure.Id));
            }
        }


        //// Event Handlers ////
        private void OnEnterUi()
        {
            
            // Hides the tooltip only when it still shows this presenter's last text, so tooltips
            // set by the UI the pointer entered are left alone.
            if (_lastToolTip == SingletonSerializedMonoBehaviour<UI_Manager>.Instance.GetTooltipText())
            {
                SingletonSerializedMonoBehaviour<UI_Manager>.Instance.HideHoverTooltip();
            }
        }

        private void OnExitUi()
        {
            Refresh();
        }

        private void OnHoverBoard()
        {
            // Refreshes when the pointer moves to another cell, when more than 0.1 s has passed,
            // or every frame while the cell holds a TradePost structure.
            if (BoardRaycaster.PointerCell != _cell || _elapsedTimeSinceUpdateMap > _updateDelta || _cell.Structure as TradePost != null)
            {
                Refresh();
            }
        }

        private void Refresh()
        {
            if (SingletonMonoBehaviour<GameStateManager>.Instance.GameState != GameState.Playing)
            {
                // Outside play nothing is refreshed, not even the stored cell or the timer.
                return;
            }
            _cell = BoardRaycaster.PointerCell;
            _elapsedTimeSinceUpdateMap = 0;

            // coordinate
            bool displayCoordinates = GetToggleState(_displayCoordinatesKey, SingletonSerializedMonoBehaviour<DisplayStateManager>.Instance.CurrentDisplayMode);
            bool withinInfoDist = SingletonMonoBehaviour<RtsCamera>.Instance.Distance < View.CellCoordinateDisplayDistance;
            // Coordinate labels need both the toggle on for the current mode and the camera closer
            // than CellCoordinateDisplayDistance; otherwise they are hidden.
            if (displayCoordinates && withinInfoDist)
            {
                UpdateCellCoordinateLabels(_cell);
            }
            else
            {
                HideAnchoredLabels(_displayCoordinatesKey.GetHashCode());
            }

            // tooltip
            string content = TooltipContent(_cell);
            // Hides the tooltip when there is no text or the camera is farther than
            // CellTooltipDisplayDistance. An open tooltip only gets new text; a closed one is
            // opened.
            if (content.IsEmpty() || SingletonMonoBehaviour<RtsCamera>.Instance.Distance > View.CellTooltipDisplayDistance)
            {
                SingletonSerializedMonoBehaviour<UI_Manager>.Instance.HideHoverTooltip();
            }
            else if (SingletonSerializedMonoBehaviour<UI_Manager>.Instance.HoverTooltipActive)
            {
                SingletonSerializedMonoBehaviour<UI_Manager>.Instance.SetHoverTooltipText(content);
            }
            else
            {
                SingletonSerializedMonoBehaviour<UI_Manager>.Instance.ShowHoverTooltip(content, null, HoverTooltipWidget.Anchoring.Auto, 0f, null);
            }
            // Saved even when the tooltip was hidden, so OnEnterUi can tell whether the tooltip on
            // screen is this presenter's.
            _lastToolTip = content;

            UpdateContextPanelInfo();
        }

        /// <summary>
        /// One pooled label: a text object under the anchored sorting layer and the world point it
        /// tracks.
        /// </summary>
        public class AnchoredLabel
        {
            public TextMeshProUGUI Label;
            public Vector3 Position;

            public AnchoredLabel()
            {
                var labelTarget = new GameObject("AnchoredLabel", typeof(TextMeshProUGUI));
                labelTarget.transform.SetParent(SingletonMonoBehaviour<UI_PanelManager>.Instance.GetSortingLayerTransform(UI_Manager.SortingLayers.Anchored));
                Label = labelTarget.GetComponent<TextMeshProUGUI>();
                Position = Vector3.zero;
                // New labels start hidden until ShowAnchoredLabels activates them.
                Label.gameObject.SetActive(false);
                Label.alignment = TextAlignmentOptions.Center;
                // Not a raycast target, so labels over the board never block pointer hits.
                Label.raycastTarget = false;
            }
        }
    }
}
