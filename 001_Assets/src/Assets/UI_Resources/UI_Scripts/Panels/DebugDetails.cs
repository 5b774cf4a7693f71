/*
 * Shows or hides a debug text panel according to one static flag shared by all instances. Toggle
 * sets the flag and raises a static event that each live instance subscribes to in Start, where it
 * also applies the current flag at once.
 */
using System.Diagnostics.CodeAnalysis;
using UnityEngine;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class DebugDetails : MonoBehaviour
    {
        public DebugDetailsPanel Panel;

        [SuppressMessage("ReSharper", "NotAccessedField.Local")]
        static event System.Action DetailsEnabledChanged;

        public static bool DetailsEnabled { get; private set; }


        protected void Start()
        {
            DetailsEnabledChanged += OnEnabledChanged;
            OnEnabledChanged();
        }

        protected void OnDestroy()
        {
            // Without this, a later Toggle call would reach a destroyed panel.
            DetailsEnabledChanged -= OnEnabledChanged;
        }

        public static void Toggle(bool state)
        {
            DetailsEnabled = state;
            if (DetailsEnabledChanged != null)
                DetailsEnabledChanged();
        }

        void OnEnabledChanged()
        {
            Panel.gameObject.SetActive(DetailsEnabled);
        }

        public void Setup(string details)
        {
            Panel.Setup(details);
            OnEnabledChanged();
        }
    }
}
