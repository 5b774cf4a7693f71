/*
 * Fills one bundle row for a cache. Setup stores the cache, shows the count, loads the artwork
 * over a generic sprite, and writes the description. The tooltip text comes from TooltipHelper and
 * is passed to UI_Manager. Setup must run before either text method, since both read the stored
 * cache.
 */
using System.Text;
using Assets.UI_Resources.UI_Scripts;
using Assets.UI_Resources.UI_Scripts.Panels.ToolTip;
using Starborne.Commons.Entities.Caches;
using UnityEngine;

namespace Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels.ViewBundle.BundleItems {
    public class CacheBundleItem : ABundleItem<ACache> {
        private ACache _cache;

        public void Setup(ACache cache, int count) {
            _cache = cache;

            // A count of 0 or 1 shows nothing; a count of 3 shows "3x".
            NumberOfItem.text = string.Format("{0}", (count <= 1) ? string.Empty : (count + "x"));

            ItemImage.sprite = UIImageHandler.Instance.GenericSprite;
            // The generic sprite stays until the cache artwork for this type and rarity arrives
            // through the callback.
            UIImageHandler.Instance.GetCacheArtwork(cache.CacheType, cache.CacheRarity, (sprite) => {
                ItemImage.sprite = sprite;
            });

            ItemDescription.text = GetDescription();
        }

        public override string GetDescription() {
            StringBuilder stringBuilder = new StringBuilder();

            // The description is the name, a blank line, then the description text.
            stringBuilder.AppendLine(_cache.Name);
            stringBuilder.AppendLine();
            stringBuilder.AppendLine(_cache.Description);

            return stringBuilder.ToString();
        }

        public override void HideTooltip() {
            UI_Manager.Instance.HideHoverTooltip();
        }

        public override void ShowTooltip() {
            StringBuilder stringBuilder = new StringBuilder();
            TooltipHelper.ToTooltip(_cache, stringBuilder);
            UI_Manager.Instance.ShowHoverTooltip(stringBuilder.ToString());
        }
    }
}
