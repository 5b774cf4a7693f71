/*
 * Inspector references that the player summary presenter writes to: avatar, name label, level
 * label, XP fill image and level tooltip.
 */
using Assets.Code.Components.Interface;
using Assets.UI_Resources.UI_Scripts.Panels.PlayerSummary;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class PlayerSummaryPanel : ViewElement
    {
        [Header("UI Elements")]
        public AvatarImage AvatarImage;

        [Space]
        public TextMeshProUGUI PlayerNameLabel;

        public TextMeshProUGUI LevelLabel;
        public Image FillBarImage;
        public HoverTooltip LevelTooltip;
    }
}
