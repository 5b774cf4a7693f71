using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
    /// <summary>
    /// Toggle group for ToggleCustom toggles: one toggle on at a time unless
    /// allowMultipleSelection, the last one kept on unless allowSwitchOff, and ToggleChanged
    /// raised with the toggle switched on.
    /// </summary>
    public class ToggleGroupCustom : ToggleGroup
    {
        public bool allowMultipleSelection;

        public event Action<ToggleCustom> ToggleChanged;

        private readonly List<ToggleCustom> _toggles = new List<ToggleCustom>();

        public void RegisterToggle(ToggleCustom toggle)
        {
            if (toggle == null || _toggles.Contains(toggle))
                return;

            _toggles.Add(toggle);
            toggle.ListenToValue();

            // The group takes the toggle over even when it was registered here directly.
            if (toggle.group != this)
                toggle.group = this;
        }

        public void UnregisterToggle(ToggleCustom toggle)
        {
            _toggles.Remove(toggle);
        }

        public new IEnumerable<ToggleCustom> ActiveToggles()
        {
            // Destroyed toggles are left out.
            return _toggles.Where(t => t != null && t.isOn).ToList();
        }

        public new bool AnyTogglesOn()
        {
            return ActiveToggles().Any();
        }

        public new void SetAllTogglesOff()
        {
            // The last toggle may be switched off here even when switching off is not allowed.
            var allowSwitchOffBefore = allowSwitchOff;
            allowSwitchOff = true;

            foreach (var toggle in ActiveToggles())
                toggle.isOn = false;

            allowSwitchOff = allowSwitchOffBefore;
        }

        internal void OnToggleSwitched(ToggleCustom toggle, bool state)
        {
            if (state)
            {
                if (!allowMultipleSelection)
                {
                    foreach (var other in ActiveToggles().Where(t => t != toggle))
                        other.isOn = false;
                }

                ToggleChanged?.Invoke(toggle);
            }
            else if (!allowSwitchOff && !AnyTogglesOn())
            {
                // The last toggle on cannot be switched off.
                toggle.isOn = true;
            }
        }
    }
}
