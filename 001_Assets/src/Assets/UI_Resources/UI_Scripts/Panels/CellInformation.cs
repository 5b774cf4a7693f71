/*
 * Shows the current display layer and mode as a localized label, and can optionally build one
 * small toggle per display mode. Left-clicking a toggle, or pressing its F1 to F12 key, changes to
 * that mode. Right-clicking a toggle includes or excludes its mode from the spacebar cycle, and
 * the choices are saved as a JSON bool array under "ModeConfig" in StarbornePrefs. Init builds the
 * toggles once, and OnStateChanged refreshes the label and the toggles' text, highlight and key
 * bindings whenever the layer or mode changes.
 */
using Assets.Code.Components.Interface;
using Newtonsoft.Json;
using Sirenix.OdinInspector;
using Starborne.Client.Assets.Code.ClientModel.Handlers;
using System;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TeamUtility.IO;
using TMPro;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class CellInformation : ViewElementFade
    {
        [Header("Cell Information")]
        public bool DisplayProtectionStatus;
        public TextMeshProUGUI Header;
        public TextMeshProUGUI CellInfoLabel;
        public TextMeshProUGUI FleetOpsInfoLabel;
        [Header("Context Toggles")]
        public Transform ContextTogglesContainer;
        public GameObject ToggleGroupTemplate;
        public Toggle ToggleTemplate;
        [Header("Display Modes/Layers")]
        public bool DisplayModeConfig;
        public TextMeshProUGUI StateInfoLabel;
        public GameObject ChangeModeDisabledVisual;
        public Transform ModeConfigToggleContainer;
        public ModeConfigToggle ModeConfigToggleTemplate;
        [HideInEditorMode]
        private ModeConfigToggle[] _modeConfigToggles;
        [Header("Context Misc.")]
        public float CellCoordinateDisplayDistance = 20f;
        public float CellTooltipDisplayDistance = 120f;

        public override void Init(AViewElement parent = null)
        {
            // The mode toggles are built only when DisplayModeConfig is set, and OnStateChanged
            // refreshes them under the same flag, so it must not change after Init.
            base.Init(parent);

            if(DisplayModeConfig)
            {
                InitModeConfig();
            }
        }

        public override void OnStateChanged(DisplayLayerType layer, DisplayModeType mode)
        {
            // State changes are ignored while the element is toggled off.
            if(!ToggledOn) return;

            // The disabled visual is shown whenever the DisplayStateManager reports that no modes
            // are available.
            ChangeModeDisabledVisual.SetActive(!DisplayStateManager.Instance.ModesAvailable());

            if(FadeOnStateChanged)
            {
                // With fading on, the colour and label are changed inside the OnRefreshIn callback
                // and OnRefreshOut(0) runs after them; without fading, they change at once.
                OnRefreshIn(0, () =>
                {
                    Color(this, false, 1f);
                    SetStateInfoLabel(layer,mode);
                    OnRefreshOut(0);
                });
            } else
            {
                Color(this, false, 1f);
                SetStateInfoLabel(layer,mode);
            }

            if (DisplayModeConfig)
            {
                SetupModeConfigs();
            }
        }

        private void SetStateInfoLabel(DisplayLayerType layer, DisplayModeType mode)
        {
            // For example, a layer named A and a mode named B give the localized text "A - B".
            StateInfoLabel.text = layer.ToString().Loc() + " - " + mode.ToString().Loc();
        }

        private void InitModeConfig()
        {
            // The number of DisplayModeType values sets the length of the toggle array and of the
            // default config.
            int modeCount = Enum.GetValues(typeof(DisplayModeType)).OfType<DisplayModeType>().ToArray().Length;
            _modeConfigToggles = new ModeConfigToggle[modeCount];

            bool[] config = new bool[modeCount];
            if(StarbornePrefs.HasKey("ModeConfig"))
            {
                String configStr = StarbornePrefs.GetString("ModeConfig");
                // The saved array is indexed by mode; if the enum later gains values, modes past
                // the end of a shorter stored array are treated as in the cycle.
                config = JsonConvert.DeserializeObject<bool[]>(configStr);
            } else
            {
                // With no saved preference, every mode starts in the spacebar cycle.
                for(int i = 0;i < config.Length;i++)
                {
                    config[i] = true;
                }
            }

            for (int i = 0;i < _modeConfigToggles.Length;i++)
            {
                _modeConfigToggles[i] = Instantiate(ModeConfigToggleTemplate, ModeConfigToggleContainer, false);

                ModeConfigToggle toggle = _modeConfigToggles[i];
                // Toggle i gets mode (DisplayModeType)i, so position i in the saved array matches
                // the mode with numeric value i.
                toggle.Mode = (DisplayModeType) i;
                toggle.LoopTrough = i < config.Length ? config[i] : true;

                toggle.LeftClickHandler.Button = PointerEventData.InputButton.Left;
                // The toggle variable is declared inside the loop, so each closure captures its
                // own toggle rather than the last one.
                toggle.LeftClickHandler.OnClick.AddListener(() =>
                {
                    toggle.ChangeMode();
                });

                toggle.RightClickHandler.Button = PointerEventData.InputButton.Right;
                toggle.RightClickHandler.OnClick.AddListener(() =>
                {
                    OnToggleModeConfig(toggle);
                });

                // Whether a toggle is visible comes from the manager's ModeConfigs entry for its
                // mode, separate from whether the mode is in the cycle.
                toggle.gameObject.SetActive(DisplayStateManager.Instance.ModeConfigs[toggle.Mode]);
            }

            SetupModeConfigs();
        }

        private void OnToggleModeConfig(ModeConfigToggle toggle)
        {
            toggle.LoopTrough = !toggle.LoopTrough;
            // At least one mode must stay in the cycle: if the right-click switched off the last
            // included mode, the first toggle (mode 0) is switched back on.
            if(!_modeConfigToggles.Any(x => x.LoopTrough))
            {
                _modeConfigToggles[0].LoopTrough = true;
            }

            // The array is saved in toggle order, which is the same mode-indexed layout
            // InitModeConfig reads back.
            string configStr = JsonConvert.SerializeObject(_modeConfigToggles.Select(x => x.LoopTrough).ToArray());
            StarbornePrefs.SetString("ModeConfig", configStr);
            StarbornePrefs.Save();
        }

        private void SetupModeConfigs()
        {
            DisplayModeType current = DisplayStateManager.Instance.CurrentDisplayMode;
            for (int i = 0;i < _modeConfigToggles.Length;i++)
            {
                ModeConfigToggle toggle = _modeConfigToggles[i];
                if (toggle == null) continue;

                string modeName = toggle.Mode.ToString().Loc();
                // The tooltip names the mode and tells the player what a right-click will do,
                // based on the current LoopTrough value.
                toggle.Tooltip.ToolTipText = modeName.Primary() + $"\nRMB: {(toggle.LoopTrough ? "Disable" : "Enable")} '{modeName}' in Spacebar Navigation";

                // The label shows only the first character of the localized mode name.
                toggle.Label.text = modeName[0] + "";

                // The current mode gets a black label and an enabled image; every other mode is
                // grey with the image off.
                toggle.Label.color = current != toggle.Mode ? UnityEngine.Color.gray : UnityEngine.Color.black;
                toggle.ToggleImage.enabled = current == toggle.Mode;

                // Only the first twelve toggles get a key, since keys run F1 to F12; for example,
                // i = 0 binds F1 and i = 11 binds F12.
                if(i+1 <= 12) AddModeInputContextEvent(toggle, i + 1);
            }
        }

        void AddModeInputContextEvent(ModeConfigToggle toggle, int index)
        {
            // SetupModeConfigs runs on every state change, so a context that already has events is
            // left alone and each key is bound only once.
            if (toggle.InputContext.InputEvents.Count > 0) return;

            string modeName = toggle.Mode.ToString().Loc();
            toggle.InputContext.ContextName = modeName;
            toggle.InputContext.MergeWithManager = true;

            string keyName = "F" + index;
            // The key is found by name in KeyCode; a name that is not defined throws instead of
            // binding the wrong key.
            if (!Enum.IsDefined(typeof(KeyCode), keyName)) throw new InvalidCastException("F" + index);

            InputEvent changeModeEvent = new InputEvent(modeName)
            {
                eventType = InputEventType.Key,
                keyCode = (KeyCode)Enum.Parse(typeof(KeyCode), keyName),
                onAction = new InputEvent.ActionEvent()
            };
            changeModeEvent.onAction.AddListener(toggle.ChangeMode);

            toggle.InputContext.InputEvents.Add(changeModeEvent);
            // TriggerAssignContext is called after the event is added, so the context is assigned
            // with its key binding in place.
            toggle.InputContext.TriggerAssignContext();
        }
    }
}
