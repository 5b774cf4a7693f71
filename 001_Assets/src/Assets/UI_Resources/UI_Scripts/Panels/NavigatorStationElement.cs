/*
 * Draws one station row in the empire navigator. Setup fills the icon, level, name, fleet count,
 * construction and production dots, shortcut number, tooltip and warning state from a Station.
 * Start creates two DOTween sequences and attaches separate right-click and left-click catchers to
 * the icon. A right click or a double left click moves the camera to the station, and a single
 * left click selects it after a short delay. A looping warning ping runs while the station is
 * under attack, Ping plays a one-shot ring, and ending a drag clears the navigator's reordering
 * flag.
 */
using Assets.Code.Components.Interface;
using Assets.UI_Resources.UI_Scripts.Handlers;
using DG.Tweening;
using Prosper;
using Prosper.Board;
using Prosper.Entities.Stations;
using Prosper.Localization;
using Prosper.UI;
using DravaRix;
using Starborne.ClientModel.Handlers;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class NavigatorStationElement : ViewElement, IDragHandler, IEndDragHandler
    {
        [Header("UI Elements")]
        public Image StationIcon;
        public Image WarningPingIcon;
        public Image PingIcon;
        public CanvasGroup WarningPingCanvasGroup;
        public CanvasGroup PingCanvasGroup;
        public Sprite CapitalStationSprite;
        public Sprite StandardStationSprite;
        public UI_ColorSetterSingle StationIconCoreColorSetter;
        public TextMeshProUGUI StationLevelLabel;
        public TextMeshProUGUI StationNameLabel;
        public TextMeshProUGUI StationInfoLabel;
        public TextMeshProUGUI StationShortcutLabel;
        public HoverTooltip HoverTooltip;
        
        /// <summary>
        /// Set by Setup and read by every click and drag handler, so Setup must run before those
        /// events.
        /// </summary>
        [HideInNormalInspector] 
        public Station Station;
        
        public float WarningPingDuration = 1.2f;
        public float PingDuration = 2f;
        
        /// <summary>
        /// Created in Start. WarningPing and Ping kill and replace them.
        /// </summary>
        private Sequence _warningPing;
        private Sequence _ping;
        /// <summary>
        /// Caches the last warning state so Warning touches the color setter only when the state
        /// changes. It starts false.
        /// </summary>
        private bool _isWarning;

        // How long we wait after _every_ click to check if it's a single OR double click
        private readonly float _doubleClickDelay = 0.25f;

        public override void Start()
        {
            _warningPing = DOTween.Sequence();
            _ping = DOTween.Sequence();
            // Each reset leaves its ring at alpha 1 and scale 0, so nothing shows until an
            // animation runs.
            WarningPingReset();
            ResetPing();
            
            base.Start();

            // Each mouse button gets its own CatchPointerClick component.
            StationIcon.gameObject
                .AddComponent<CatchPointerClick>()
                .Setup(OnRightClick, PointerEventData.InputButton.Right);
            
            StationIcon.gameObject
                .AddComponent<CatchPointerClick>()
                .Setup(OnLeftClick, PointerEventData.InputButton.Left);
        }

        public void Setup(Station station)
        {
            Station = station;
            
            HoverTooltip.ToolTipText = TooltipContent(station);
            
            StationIcon.sprite = !station.IsCapital ? StandardStationSprite : CapitalStationSprite;
            // Color times a float scales alpha too. The selected station's icon is white at 0.5 on
            // every channel and the others are at 0.25.
            StationIcon.color = Station != CellSelector.SelectedCell.Station ?
                UnityEngine.Color.white * 0.25f : UnityEngine.Color.white * 0.5f;

            // A primary-colored dot marks active construction or production, and a ternary-colored
            // dot marks idle.
            var primaryColor = UI_Manager.Primary("•");
            var ternaryColor = UI_Manager.Ternary("•");

            var construction = station.BuildingHandler.CurrentConstruction;
            var production = station.Garrison.CurrentUnitProduction;

            var hasConstruction = construction != null;
            var hasProduction = production != null;
            
            var constructionIcon = hasConstruction ? primaryColor : ternaryColor;
            var productionIcon = hasProduction ? primaryColor : ternaryColor;
            
            // Level is shown plus one, so level 0 displays as "1".
            StationLevelLabel.text = (station.Level + 1).ToString();
            StationNameLabel.text = station.Name;
            // The fleet count is followed by two dots, construction then production, shifted down
            // and resized with TMP rich-text tags.
            StationInfoLabel.text = $"{station.Fleets.Count()} <voffset=-0.6em><size=24>{constructionIcon}{productionIcon}</size></voffset>";

            var stationNumberKey = XDictionary.GetKeyOf<int, Station>(EmpireNavigatorPresenter.Instance.ShortcutStations, station);
            // A key of 0 shows no label; any other key is bracketed, so 3 shows "(3)".
            StationShortcutLabel.text = stationNumberKey == 0 ? string.Empty : $"({stationNumberKey})";
            
            var resourceCapReached = ResourceCapReached(station);
            var stationUnderAttack = MovementEventHandler.Instance.IsUnderAttack(station.Position);

            // Being out of supply or at the resource cap changes the icon color, while only an
            // attack starts the warning ping.
            Warning(station.IsOutOfSupply || resourceCapReached);
            WarningPing(stationUnderAttack);
        }

        private static string TooltipContent(Station station)
        {
            if (station == null)
            {
                throw new NullReferenceException("Station is null");
            }

            var outposts = string.Empty;
            foreach (var outpost in station.Outposts)
            {
                // Each outpost goes on its own line, and non-operational ones are styled as
                // negative.
                outposts += $"\n{outpost.Name}: {(!outpost.IsOperational ? UI_Manager.Negative("not operational") : "operational")}";
            }

            var resources = UI_Manager.MatState(station.CurrentResources,
                new DynamicResource(station.ResourceCap), UI_Manager.CompareOp.Less, "\n",
                label: "", overrideOpen: "<style=\"negative\">");

            // Deuterium is truncated to an int before the check, so 0.7 becomes 0 and is styled as
            // negative.
            var deuterium = UI_Manager.FormatWithState(
                (int)station.CurrentDeuterium <= 0,
                "<sprite=\"ResIcons\" name=\"Labor\">",
                (int)station.CurrentDeuterium,
                style: "<style=\"negative\">");

            var totalFleets = station.Fleets.Count();

            var visitingFleetCount = station.Cell.StationaryFleetsNotOf(station.Owner).Count();
            var depositedFleetCount = station.FleetsServiced.Count();

            var hasConstruction = station.BuildingHandler.CurrentConstruction != null;
            var hasProduction = station.Garrison.CurrentUnitProduction != null;

            var constructionCount = station.BuildingHandler.ConstructionQueue.Count;
            var productionCount = station.Garrison.ProductionQueue.Count;

            var underAttack = MovementEventHandler.Instance.IsUnderAttack(station.Position);
            // Each pluralized count uses the singular word when it is 1 or less, including 0.
            var content = $"<size=+8>{UI_Manager.Primary("<font=\"Agency-Regular SDF\">" + station.Name + "</font>")}</size>\n" +
                          $"{(!station.IsOutOfSupply ? string.Empty : UI_Manager.Negative($"out of supply!\n"))}" +
                          $"{(!underAttack ? string.Empty : UI_Manager.Negative($"station under attack!\n"))}" +
                          $"{(!ResourceCapReached(station) ? string.Empty : UI_Manager.Negative($"resource cap reached!\n"))}\n" +
                          $"{UI_Manager.Primary($"{depositedFleetCount}")} {"global_atStation".Loc()} {(depositedFleetCount <= 1 ? "global_officer".Loc() : "global_officers".Loc())}\n" +
                          $"{UI_Manager.Primary($"{totalFleets}")} {"global_supplied".Loc()} {(totalFleets <= 1 ? "global_officer".Loc() : "global_officers".Loc())}\n" +
                          $"{UI_Manager.Primary($"{visitingFleetCount}")} {"global_visiting".Loc()} {(visitingFleetCount <= 1 ? "global_officer".Loc() : "global_officers".Loc())}\n\n" +
                          $"{resources}\n" +
                          $"{deuterium}\n\n" +
                          $"Building Queue: {UI_Manager.PriSec(hasConstruction)}{constructionCount}</style>\n" +
                          $"Unit Queue: {UI_Manager.PriSec(hasProduction)}{productionCount}</style>\n" +
                          $"{outposts}";
            return UI_Manager.Ternary(content);
        }

        private static bool ResourceCapReached(Station station)
        {
            var currentResources = station.CurrentResources;
            // Each resource is truncated and compared with the truncated cap, and any one reaching
            // it counts. With a cap of 1000, metals at 999.9 truncate to 999 and do not count.
            return (int) currentResources.Metals >= (int) station.ResourceCap ||
                   (int) currentResources.Gases >= (int) station.ResourceCap ||
                   (int) currentResources.Crystals >= (int) station.ResourceCap;
        }

        public void OnRightClick(PointerEventData eventData)
        {
            // Go to the station
            RtsCameraControl.Instance.GoToStation(Station);
        }

        public void OnLeftClick(PointerEventData eventData)
        {
            // If it's a double-left click, quick-goto the station
            if (eventData.clickCount == 2)
            {
                // After moving the camera, the handler falls through to the checks below.
                RtsCameraControl.Instance.GoToStation(Station);
            }
            
            // If clicking on the currently-selected station, ignore the left click (but still goto, allow double-left)
            if (CellSelector.SelectedCell == Station.Cell)
            {
                // Clicking the already-selected station triggers no reselection.
                return;
            }
            
            // Every left click on an unselected station schedules a selection after 0.25 seconds,
            // including both clicks of a double click. Passing true runs the delay on unscaled
            // time, so it still fires when time scale is zero.
            DOVirtual.DelayedCall(_doubleClickDelay, () =>
            {
                // Just a single left-click (with timeout for double-click), 
                // select the station
                CellSelector.DeselectCell();
                CellSelector.SelectCell(Station.Cell);
                EmpireNavigatorPresenter.Instance.SetActiveStation(Station);
            }, true);
        }

        private void Warning(bool state)
        {
            if (_isWarning == state)
            {
                return;
            }

            _isWarning = state;
            
            StationIconCoreColorSetter.ColorSetting = !state
                ? UI_ColorSetterSingle.ColorSettings.Empire : UI_ColorSetterSingle.ColorSettings.Warning;
        }

        /// <summary>
        /// Each true call kills the current looping sequence and builds a new one. A false call
        /// kills the current sequence.
        /// </summary>
        private void WarningPing(bool state)
        {
            if (state)
            {
                _warningPing.Kill();
                _warningPing = DOTween.Sequence();
                // A loop count of -1 repeats until the sequence is killed.
                _warningPing.SetLoops(-1);
                WarningPingReset();
                // The random start delay of 0.3 to 0.5 seconds means rows warned at the same
                // moment do not start together.
                _warningPing.SetDelay(UnityEngine.Random.Range(0.3f, 0.5f));
                _warningPing.Append(WarningPingCanvasGroup.DOFade(0f, WarningPingDuration).SetEase(Ease.OutCubic));
                _warningPing.Join(WarningPingIcon.transform.DOScale(Vector3.one, WarningPingDuration).SetEase(Ease.OutCubic));
                // Resetting after each loop makes every cycle start again from alpha 1 and scale
                // 0.
                _warningPing.OnStepComplete(WarningPingReset);
            }
            else
            {
                _warningPing.Kill();
                // Killing leaves the ring at its mid-animation alpha and scale, so it is reset
                // explicitly.
                WarningPingReset();
            }
        }
        
        private void WarningPingReset()
        {
            WarningPingCanvasGroup.alpha = 1f;
            WarningPingIcon.transform.localScale = Vector3.zero;
        }

        /// <summary>
        /// Replaces _ping with a new sequence holding a single fade-and-grow ring; it resets itself
        /// on completion or kill.
        /// </summary>
        public void Ping()
        {
            _ping.Kill();
            _ping = DOTween.Sequence();
            ResetPing();
            
            _ping.Append(PingCanvasGroup.DOFade(0f, PingDuration).SetEase(Ease.OutCubic));
            _ping.Join(PingIcon.transform.DOScale(Vector3.one, PingDuration).SetEase(Ease.OutCubic));
            _ping.OnComplete(ResetPing);
            // The old sequence's OnKill also fires when the next Ping kills it, which resets the
            // ring before the new animation.
            _ping.OnKill(ResetPing);
        }

        private void ResetPing()
        {
            PingCanvasGroup.alpha = 1f;
            PingIcon.transform.localScale = Vector3.zero;
        }

        public void OnDrag(PointerEventData eventData)
        {
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            DOVirtual.DelayedCall(0.01f, () => {
                
                // Kind of hackish, we must also tell the navigator to set the active station because IsReOrdering==true prevents it
                EmpireNavigatorPresenter.Instance.IsReordering = false;
                // Active-station sync happens only when this row's station is the selected cell.
                if (CellSelector.SelectedCell == Station.Cell)
                {
                    EmpireNavigatorPresenter.Instance.SetActiveStation(Station);
                }
            });
            
        }
    }
}
