/*
 * A navigation entry that shows a value beside its name, placed with TextMeshPro's pos tag at 75%
 * of the line width.
 */
using UnityEngine;

namespace Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels
{
    public class PanelNavigationItem : global::Assets.UI_Resources.UI_Scripts.Panels.NavigationItem
    {
        public void Setup(string navigationName, string navigationKey, string navigationValue)
        {
            Setup(navigationName, navigationKey);
            SetValue(navigationValue);
        }

        public void SetValue(string navigationValue)
        {
            // Example: name "Fleet" and value "12" give "Fleet <pos=75%>12</pos>".
            NavigationNameLabel.text = string.Format("{0} <pos=75%>{1}</pos>", NavigationName, navigationValue);
        }
    }
}
