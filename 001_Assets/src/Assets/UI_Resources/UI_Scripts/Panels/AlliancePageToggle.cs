/*
 * Toggle tagged with the alliance sub-panel it displays when active.
 */
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class AlliancePageToggle : ToggleCustom
    {
        public AllianceSubPanelType PageType;
    }
}
