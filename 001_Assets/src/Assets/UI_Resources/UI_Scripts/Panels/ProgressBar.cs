/*
 * Fills an image to current divided by max, clamped to 0 to 1, and depending on ValueDisplayType
 * writes "current/max", a percentage, or nothing into the optional label. SetValueString lets
 * callers overwrite that text directly.
 */
using Assets.Code.Components.Interface;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class ProgressBar : ViewElement
    {
        [Header("ProgressBar Specific")]
        public ProgressBarDisplayType ValueDisplayType;

        [Header("UI Elements")]
        public UnityEngine.UI.Image FillProgressImage;
        public TextMeshProUGUI Value;

        public void Set(float current, float max)
        {
            // A zero max logs an error and is treated as 1, so Set(0.5, 0) fills half the bar.
            if (Mathf.Approximately(max, 0f))
            {
                Debug.LogError("Max value cannot be 0. Defaulting to 1.");
                max = 1f;
            }

            // Example: 150 of 100 fills completely, and a negative current fills nothing.
            var progressValue = Mathf.Clamp01(current / max);
            FillProgressImage.fillAmount = progressValue;

            switch (ValueDisplayType)
            {
                case ProgressBarDisplayType.CurrentAndMax:
                    SetValueString($"{current}/{max}");
                    break;
                case ProgressBarDisplayType.Percentage:
                    // No rounding is applied, so a progress of 0.25 shows "25%", but a third shows
                    // many decimal places.
                    SetValueString($"{progressValue * 100}%");
                    break;
                default:
                    SetValueString(string.Empty);
                    break;
            }
        }

        public void SetValueString(string value)
        {
            // The label is optional, and the call does nothing without it.
            if(Value)
                Value.text = value;
        }
    }
}
