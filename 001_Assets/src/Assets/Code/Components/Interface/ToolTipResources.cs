using TMPro;
using UnityEngine;

namespace Assets.Code.Components.Interface
{
    /// <summary>
    /// Tooltip of a cell's resources; CellResourcePresenter writes the body.
    /// </summary>
    public class ToolTipResources : ViewElementFade
    {
        [Header("Tool Tip Resources")]
        public TextMeshProUGUI Body;
    }
}
