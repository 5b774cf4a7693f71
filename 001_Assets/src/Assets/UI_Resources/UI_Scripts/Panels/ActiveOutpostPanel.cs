/*
 * Holds the outpost panel's text labels without any logic of its own; ActiveOutpostPanelPresenter
 * writes all four of them.
 */
using Assets.Code.Components.Interface;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class ActiveOutpostPanel : ViewElement
    {
        // Sub-Views

        [Header("Sub-Views")]
        public TextMeshProUGUI OutpostNameLabel;
        public TextMeshProUGUI OutpostExtraInfoLabel;
        public TextMeshProUGUI OperationalLabel;
        public TextMeshProUGUI OutpostUpkeepLabel;
    }
}
