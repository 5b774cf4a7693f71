/*
 * A sortable list header column. Setup stores the column code, sets the localized label and width,
 * and sets a localized tooltip only when one is given. Each TriggerClicked call flips this
 * column's sort direction and passes the code and the new direction to ColumnClicked subscribers.
 */
using TMPro;
using UnityEngine;
using System;
using Assets.UI_Resources.UI_Scripts;
using UnityEngine.UI;

namespace Assets.Code.Components.Interface.Controls.ListView
{
    public class ListViewColumn : MonoBehaviour
    {
        public TextMeshProUGUI ColumnText;
        public LayoutElement LayoutElement;
        public Button ColumnButton;

        private ColumnCode _columnCode;
        /// <summary>
        /// Starts false, so the first click reports descending = true.
        /// </summary>
        private bool _isDescending;
        

        public event Action<ColumnCode, bool> ColumnClicked;

        public void Setup(ColumnCode columnCode, string text, float width, string tooltip = "")
        {
            _columnCode = columnCode;
            ColumnText.text = text.LocalizeKeys();
            if (!string.IsNullOrEmpty(tooltip))
            {
                // A non-empty tooltip needs a HoverTooltip component on this same GameObject.
                GetComponent<HoverTooltip>().ToolTipText = tooltip.LocalizeKeys();
            }
            LayoutElement.preferredWidth = width;
        }

        public void TriggerClicked()
        {
            Debug.Log("TriggerClickeD!");
            // The direction flips even when nobody is subscribed.
            _isDescending = !_isDescending;
            if (ColumnClicked != null)
            {
                Debug.Log("TriggerInvoked!");
                ColumnClicked(_columnCode, _isDescending);
            }
        }
    }
}
