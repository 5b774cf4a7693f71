/*
 * Pairs a heading label with the toggle group that filters read; Setup only sets the heading text.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Assets.UI_Resources.UI_Scripts.Filters
{
    public class FilterGroup : MonoBehaviour
    {
        public TextMeshProUGUI Label;
        public ToggleGroupCustom ToggleGroup;

        public void Setup(string labelGroup)
        {
            Label.text = labelGroup;
        }
    }
}
