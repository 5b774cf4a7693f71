/*
 * Drives linked StateActivator components from the display layer and mode. On each
 * DisplayStateManager change while enabled, or on Toggle, it uses the override asset's lists when
 * that toggle is on and an asset is assigned, and its own lists otherwise. It then sends every
 * activator DefaultState, inverted when the current layer has an entry listing the current mode,
 * or false while toggled off.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Components.Interface.ScriptableObjects;
using DravaRix;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Assets.Code.Components.Interface
{
    [System.Serializable]
    public class StateActivationParams
    {
        public DisplayLayerType Layer;
        public DisplayModeType Mode;
        public ColorSwatch StateColor;
        public float StateValue = 1;
    }

    /// <summary>
    /// One layer and the modes in which the state flips from DefaultState; each mode entry also
    /// carries a value and a color for activators.
    /// </summary>
    [System.Serializable]
    public class DiplayStateActivationConfig
    {
        [System.Serializable]
        public class ActivationConfig
        {
            [HorizontalGroup("Group")][HideLabel]
            public DisplayModeType Mode;
            [HorizontalGroup("Group")] [LabelText("v:")] [LabelWidth(40)]
            public float StateValue;
            [HorizontalGroup("Group")] [LabelText("color:")] [LabelWidth(40)]
            public ColorSwatch StateColor;
        }

        public DisplayLayerType Layer;
        public List<ActivationConfig> Modes = new List<ActivationConfig>();
    }

    public class StateActivation : MonoBehaviour
    {
        public bool DefaultState;

        [Space(10)]
        [DravaRix.Separator("States")][HideIf("OverrideStateActivationParams", true)]
        public List<DiplayStateActivationConfig> StatesConfig = new List<DiplayStateActivationConfig>();

        [HideIf("OverrideStateActivationParams", true)]
        public float DefaultStateValue;

        [HideIf("OverrideStateActivationParams", true)]
        public ColorSwatch DefaultStateColor;

        [Space(10)]
        public bool OverrideStateActivationParams;

        [ShowIf("OverrideStateActivationParams", true)]
        [ScriptableObjectSelector(typeof(StateActivationParamsObject))]
        public StateActivationParamsObject OverrideStatesObject;   
        

        [DravaRix.Separator("Linked Activators")]
        public StateActivator[] Activators;

        private DiplayStateActivationConfig.ActivationConfig _defaultParams;
        /// <summary>
        /// Set by Toggle(false); keeps every activator off until Toggle(true).
        /// </summary>
        private bool _disabled;

        /// <summary>
        /// Follows the display state's changes while enabled.
        /// </summary>
        private void OnEnable()
        {
            if (SingletonSerializedMonoBehaviour<DisplayStateManager>.Instance)
                SingletonSerializedMonoBehaviour<DisplayStateManager>.Instance.DisplayStateChanged += OnStateChanged;
        }

        /// <summary>
        /// Activators are not updated on enable or disable, so they keep their state until the next
        /// change or Toggle.
        /// </summary>
        private void OnDisable()
        {
            if (SingletonSerializedMonoBehaviour<DisplayStateManager>.Instance)
                SingletonSerializedMonoBehaviour<DisplayStateManager>.Instance.DisplayStateChanged -= OnStateChanged;
        }

        /// <summary>
        /// Requires the manager instance to exist, reads its current layer and mode, and passes
        /// force = true.
        /// </summary>
        public void Toggle(bool state)
        {
            this._disabled = !state;

            this.UpdateActivators(
                SingletonSerializedMonoBehaviour<DisplayStateManager>.Instance.CurrentDisplayLayer,
                SingletonSerializedMonoBehaviour<DisplayStateManager>.Instance.CurrentDisplayMode, 
                true);
        }

        /// <summary>
        /// Virtual, so subclasses can change how a state change is handled; this path does not
        /// force.
        /// </summary>
        public virtual void OnStateChanged(DisplayLayerType layer, DisplayModeType mode)
        {
            this.UpdateActivators(layer, mode);
        }

        private void UpdateActivators(DisplayLayerType layer, DisplayModeType mode, bool force = false)
        {
            bool useOverrideObject = this.OverrideStateActivationParams && this.OverrideStatesObject != null;

            List<DiplayStateActivationConfig> statesConfig = !useOverrideObject
                ? this.StatesConfig
                : this.OverrideStatesObject.StatesConfig;

            bool defaultState = !useOverrideObject ? this.DefaultState : this.OverrideStatesObject.DefaultState;

            // Only the first entry per layer counts, and within it only the first entry per mode.
            var stateConfig = statesConfig.FirstOrDefault(s => s.Layer == layer);
            
            var activationConfig = stateConfig == null ? null : stateConfig.Modes.FirstOrDefault(s => s.Mode == mode);

            // Example: DefaultState is false and layer L lists mode M. L/M gives true; any other
            // mode or layer gives false.
            var nextState = !this._disabled && (activationConfig == null ? defaultState : !defaultState);

            foreach (var activator in this.Activators)
            {
                // Unity's bool check skips empty slots and destroyed activators.
                if (!activator)
                    continue;

                // When no mode entry matches, activators get _defaultParams instead of a matched
                // config.
                activator.Activate(nextState, activationConfig ?? this._defaultParams, force);
            }
        }
    }
}
