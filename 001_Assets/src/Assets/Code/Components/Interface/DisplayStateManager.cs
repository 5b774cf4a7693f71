/*
 * Holds the current display layer and mode, limited to what the inspector-set LayerConfigs allow,
 * and reports changes through DisplayStateChanged and DisplayModeChanged. OnEnable resets to board
 * layer and standard mode, then hooks FireEvents to GameStateManager.InitComplete so listeners get
 * that state once init ends. ToggleMode cycles through the current layer's mode list. ChangeMode,
 * ChangeLayer and ChangeState jump to a given state, and the last two fall back to a layer's first
 * mode when the requested one isn't listed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets.Code.GameStateManagement;
using Starborne.Client.Assets.Code.ClientModel.Handlers;
using Newtonsoft.Json;

namespace Assets.Code.Components.Interface
{
    public class DisplayStateManager : SingletonSerializedMonoBehaviour<DisplayStateManager>
    {
        public event Action<DisplayLayerType, DisplayModeType> DisplayStateChanged;

        public event Action<DisplayModeType> DisplayModeChanged;

        public DisplayLayerType CurrentDisplayLayer { get; private set; } = DisplayLayerType.BoardLayer;

        public DisplayModeType CurrentDisplayMode
        {
            get { return _currentDisplayMode; }
            private set { _currentDisplayMode = value; }
        }

        public LayerConfig CurrentLayerConfig
        {
            // Only configs with UseLayer set count here, unlike the lookups in ToggleMode,
            // ModesAvailable and ChangeMode; gives null when none match.
            get { return LayerConfigs.FirstOrDefault(lc => lc.UseLayer && lc.LayerType == CurrentDisplayLayer); }
        }

        public const string ModeConfigPrefKey = "ModeConfig";
        public Dictionary<DisplayModeType, bool> ModeConfigs = new Dictionary<DisplayModeType, bool>();
        public LayerConfig[] LayerConfigs;
        private DisplayModeType _currentDisplayMode;

        /// <summary>
        /// Last toggled mode per layer, stored as an int and indexed by the layer's enum value; it
        /// starts at 0 for every layer.
        /// </summary>
        private readonly int[] _layerMode = new int[Enum.GetValues(typeof(DisplayLayerType)).Length];

        protected void OnEnable()
        {
            CurrentDisplayLayer = DisplayLayerType.BoardLayer;
            CurrentDisplayMode = DisplayModeType.StandardMode;
            GameStateManager.InitComplete += FireEvents;
        }

        protected void OnDisable()
        {
            GameStateManager.InitComplete -= FireEvents;
        }

        public void ToggleMode()
        {
            ToggleMode(false);
        }

        public void ToggleMode(bool fromUserConfig)
        {
            var layerConfig = LayerConfigs.FirstOrDefault(lc => lc.LayerType == CurrentDisplayLayer);

            if (layerConfig == null)
                throw new NullReferenceException();

            var layerModes = layerConfig.LayerModes;

            // With zero or one mode there is nothing to cycle to, so no event fires.
            if (layerModes.Length <= 1)
            {
                Debug.Log("No mode available to toggle to");
                return;
            }

            // IndexOf returns -1 when the current mode isn't in this layer's list, so the next
            // step lands on index 0. Example: modes [A,B,C] with C current at index 2 gives
            // (2+1)%3 = 0, which is A.
            var nextMode = Array.IndexOf(layerModes, CurrentDisplayMode);

            nextMode = (nextMode + 1) % layerModes.Length;

            if (fromUserConfig && StarbornePrefs.HasKey(ModeConfigPrefKey))
            {
                var modeConfigJson = StarbornePrefs.GetString(ModeConfigPrefKey);
                // The saved array is read by position in this layer's mode list, not by mode
                // value.
                var enabledModesConfig = JsonConvert.DeserializeObject<bool[]>(modeConfigJson);

                // Skips modes switched off in the saved config; keeps the plain next mode if every
                // entry is false. Modes past the end of a shorter stored array count as on.
                var startMode = nextMode;
                while (nextMode < enabledModesConfig.Length && !enabledModesConfig[nextMode])
                {
                    nextMode = (nextMode + 1) % layerModes.Length;
                    if (nextMode == startMode)
                        break;
                }
            }

            CurrentDisplayMode = layerModes[nextMode];

            // Only ToggleMode records here. ChangeLayer with restoreMode therefore brings back the
            // last toggled mode, or mode value 0 for a layer that was never toggled.
            _layerMode[(int) CurrentDisplayLayer] = (int) CurrentDisplayMode;

            FireEvents();
        }

        public bool ModesAvailable()
        {
            var layerConfig = LayerConfigs.FirstOrDefault(lc => lc.LayerType == CurrentDisplayLayer);

            // Expects a config for the current layer.
            return layerConfig.LayerModes.Length > 1;
        }

        public void ChangeMode(DisplayModeType mode)
        {
            var layerConfig = LayerConfigs.FirstOrDefault(lc => lc.LayerType == CurrentDisplayLayer);

            if (layerConfig == null)
                throw new NullReferenceException();

            // An unlisted mode is ignored, but both events still fire with the unchanged state.
            if (layerConfig.LayerModes.Contains(mode))
                CurrentDisplayMode = mode;

            FireEvents();
        }
        
        public void ChangeLayer(DisplayLayerType newLayer, bool restoreMode = false)
        {
            if (newLayer == CurrentDisplayLayer)
                return;

            // First throws InvalidOperationException when no used config has this layer.
            var newLayerConfig = LayerConfigs.First(lc => lc.UseLayer && lc.LayerType == newLayer);

            var lastModeType = restoreMode ? (DisplayModeType) _layerMode[(int) newLayer] : CurrentDisplayMode;

            CurrentDisplayLayer = newLayer;

            var lastMode = CurrentDisplayMode;
            // Keeps the wanted mode only if the new layer lists it; for example, mode Z sent to a
            // layer with [X,Y] becomes X.
            CurrentDisplayMode = !newLayerConfig.LayerModes.Any(lm => lm == lastModeType) ? newLayerConfig.LayerModes[0] : lastModeType;

            // The mode event fires only on a real mode change, while the state event always fires
            // on a layer switch.
            if (lastMode != CurrentDisplayMode)
            {
                if (DisplayModeChanged != null)
                    DisplayModeChanged(CurrentDisplayMode);
            }

            if (DisplayStateChanged != null)
                DisplayStateChanged(CurrentDisplayLayer, CurrentDisplayMode);
        }

        public void ChangeState(DisplayLayerType newLayer, DisplayModeType newMode)
        {
            if (newLayer == CurrentDisplayLayer && newMode == CurrentDisplayMode)
                return;

            var newLayerConfig = LayerConfigs.First(lc => lc.UseLayer && lc.LayerType == newLayer);

            if (newLayerConfig == null)
                Debug.LogError("LayerConfig missing!");

            CurrentDisplayLayer = newLayer;
            CurrentDisplayMode = !newLayerConfig.LayerModes.Any(lm => lm == newMode) ? newLayerConfig.LayerModes[0] : newMode;

            // Here both events fire whichever part changed, state first.
            if (DisplayStateChanged != null)
                DisplayStateChanged(CurrentDisplayLayer, CurrentDisplayMode);

            if (DisplayModeChanged != null)
                DisplayModeChanged(CurrentDisplayMode);
        }

        /// <summary>
        /// Raises the state event before the mode event.
        /// </summary>
        private void FireEvents()
        {
            if (DisplayStateChanged != null)
                DisplayStateChanged(CurrentDisplayLayer, CurrentDisplayMode);

            if (DisplayModeChanged != null)
                DisplayModeChanged(CurrentDisplayMode);
        }
    }
}
