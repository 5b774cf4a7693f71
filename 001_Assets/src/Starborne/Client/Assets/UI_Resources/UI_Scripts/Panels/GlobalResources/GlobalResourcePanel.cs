/*
 * Holds the labels and hover tooltips of the global resource bar (server time, prestige, covert
 * operatives, expansion points and freighters), which GlobalResourcePanelPresenter fills and
 * refreshes.
 */
using TMPro;
using UnityEngine;
using Assets.Code.Components.Interface;

namespace Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels.GlobalResources
{
    public class GlobalResourcePanel : ViewElement
    {
        [Header("GlobalResourcePanel")]
        public TextMeshProUGUI TimeLabel;
        public HoverTooltip TimeTooltip;
        public TextMeshProUGUI PrestigeLabel;
        public HoverTooltip PrestigeTooltip;
        public TextMeshProUGUI CovertOperativesLabel;
        public HoverTooltip CovertOperativesTooltip;
        public TextMeshProUGUI ExpansionPointsLabel;
        public HoverTooltip ExpansionPointsTooltip;
        public TextMeshProUGUI FreightersLabel;
        public HoverTooltip FreightersTooltip;
    }
}
