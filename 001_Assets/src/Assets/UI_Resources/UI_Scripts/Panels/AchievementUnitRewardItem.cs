/*
 * Shows one unit reward. A transparent sprite is set first so no earlier artwork stays visible,
 * then the ship artwork callback replaces it, and the count is written as text.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class AchievementUnitRewardItem : MonoBehaviour
    {
        public Image Icon;
        public TextMeshProUGUI Count;

        public void Display(Prosper.UnitType type, int count)
        {
            Icon.sprite = UIImageHandler.Instance.GenericTransparentSprite;

            UIImageHandler.Instance.GetShipArtwork(type, (sprite) =>
            {
                Icon.sprite = sprite;
            });
            Count.text = count.ToString();
        }
    }
}
