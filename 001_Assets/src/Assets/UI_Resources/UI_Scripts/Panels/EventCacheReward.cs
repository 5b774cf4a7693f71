/*
 * Fills one cache reward row: the reward text is set at once, and the icon shows a generic sprite
 * until the artwork lookup returns the sprite for the cache's type and rarity.
 */
using Starborne.Commons.Entities.Caches;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class EventCacheReward : MonoBehaviour
    {
        public TextMeshProUGUI CacheInfo;
        public Image CacheIcon;
        public void Setup(RandomCache cache)
        {
            CacheInfo.text = cache.RewardToString();
            CacheIcon.sprite = UIImageHandler.Instance.GenericSprite;
            Debug.Log($"query {cache.CacheType} {cache.CacheRarity}");
            UIImageHandler.Instance.GetCacheArtwork(cache.CacheType, cache.CacheRarity, (sprite) =>
            {
                // Unity's bool test is false for a destroyed Image, so a callback that arrives
                // after the row is gone does nothing.
                if (CacheIcon)
                {
                    CacheIcon.sprite = sprite;
                }
            });

        }
    }
}
