/*
 * Colours one painter layer per hex to show the local player's exploration picture.
 * Vision-provider, mission and hint events each name a set of hexes, and UpdateAt recomputes and
 * writes only those cells. GetVisionColorIndexAt checks sources in a fixed order: missions,
 * navigational beacons, the player's own prospecting detectors, mission hints and finally
 * prospecting vision strength. The first match wins.
 */
using System.Linq;
using DravaRix;
using Starborne.Commons.Board;
using Starborne.Commons.Detection;
using Starborne.Commons.Entities.Detection;
using UnityEngine;
using Cell = Prosper.Board.Cell;
using HexIndex = Prosper.HexIndex;
using MissionHint = Prosper.Board.MissionHint;
using GameEvent = Prosper.GameEvents.GameEvent;
using Mission = Prosper.GameEvents.Mission;
using StarMission = Prosper.GameEvents.StarMission;
using Assets.Code.ClientModel.Handlers;
using Prosper;
using Prosper.Handlers;
using Prosper.Managers;

namespace Assets.Code.Components.Renderers.CellColor
{
    public class ExplorationPainter : MonoBehaviour
    {
        /// <summary>
        /// Turns the prospecting vision value into a colour index; it is used only when no
        /// higher-priority source matches.
        /// </summary>
        public AnimationCurve VisionGradientMap;
        /// <summary>
        /// Indexed by hint count minus one, so entries run from one hint upwards, and extra hints
        /// reuse the last entry.
        /// </summary>
        public int[] HintGradientIndices;
        public float VisionGradientEnd;
        public int VisionProviderColorIndex;
        public int AlternateVisionProviderColorIndex;
        public int MissionColorIndex;

        public CellPainter Painter;
 
        /// <summary>
        /// Holds the batch from the latest hint event, and UpdateHints repaints only those hexes.
        /// </summary>
        private MissionHint[] _hints;

        private void UpdateAt(HexIndex pos)
        {
            Painter.UpdateCellAt(pos, 0, GetVisionColorIndexAt(pos));
        }

        private float GetVisionColorIndexAt(HexIndex pos)
        {
            // Missions and star missions outrank every other source on the hex.
            if (GameEventManager.GetMissionAt(pos) != null) return MissionColorIndex;

            if (GameEventManager.GetStarMissionAt(pos) != null) return MissionColorIndex;

            if (ProbeManager.GetProbesAt(pos).Any(x => x is NavigationalBeacon)) return AlternateVisionProviderColorIndex;

            var authorizedDetectors = VisionHandler.Instance.GetDetectorsOwnedByAt(pos, VisionLayer.Prospecting, Player.Me);
            if (authorizedDetectors.Any())  return VisionProviderColorIndex;
            
            var hintCount = MissionDetectionHandler.Instance.HintsAt(pos).Count();
            if (hintCount > 0)
            {
                // For example, with three entries and five hints, Clamp(4, 0, 3) gives 3, which
                // the next line reduces to 2; one hint gives 0.
                var index =  Mathf.Clamp(hintCount-1, 0, HintGradientIndices.Length);
                if (index >= HintGradientIndices.Length) index = HintGradientIndices.Length - 1;
                return HintGradientIndices[index];
            }

            var vision = VisionHandler.Instance.GetVisionFor(PlayerManager.Me, pos, VisionLayer.Prospecting);
            // Reached only when nothing above matched.
            return VisionGradientMap.Evaluate((float)vision);
        }

        protected void OnEnable()
        {
            VisionHandler.VisionProvidersChanged += OnVisionProvidersChanged;
            GameEventHandler.GameEventAdded += OnMissionAdded;
            GameEventHandler.GameEventRemoved += OnMissionLost;
            MissionDetectionHandler.HintsReceived += OnHintsReceived;
            MissionDetectionHandler.HintsRemoved += OnHintsRemoved;
        }

        protected void OnDisable()
        {
            VisionHandler.VisionProvidersChanged -= OnVisionProvidersChanged;
            GameEventHandler.GameEventAdded -= OnMissionAdded;
            GameEventHandler.GameEventRemoved -= OnMissionLost;
            MissionDetectionHandler.HintsReceived -= OnHintsReceived;
            MissionDetectionHandler.HintsRemoved -= OnHintsRemoved;
        }

        private void OnHintsReceived(params MissionHint[] hints)
        {
            this._hints = hints;
            UpdateHints();
        }

        private void OnHintsRemoved(params MissionHint[] hints)
        {
            // Removed hints are repainted the same way, so their hexes fall through to
            // lower-priority sources.
            this._hints = hints;
            UpdateHints();
        }

        [ContextMenu("UpdateHints")]
        private void UpdateHints()
        {
            _hints.SelectMany(x => x.HexesAffected).Distinct().ForEach(new System.Action<HexIndex>(UpdateAt));
        }

        private void OnVisionProvidersChanged(params IVisionProvider[] providers)
        {
            // Hexes without a board cell are dropped before repainting.
            var positions = XIVisionProvider.GetAffectedArea(providers, VisionLayer.Prospecting).Where(Cell.ExistsAt);
            positions.ForEach(new System.Action<HexIndex>(UpdateAt));
        }
    
        private void OnMissionAdded(GameEvent gameEvent)
        {
            // Only missions and star missions affect the colour, so other game events are ignored.
            if (gameEvent is Mission || gameEvent is StarMission) UpdateAt(gameEvent.Position); 
        }

        private void OnMissionLost(GameEvent gameEvent)
        {
            if (gameEvent is Mission || gameEvent is StarMission) UpdateAt(gameEvent.Position); 
        }
    }
}
