/*
 * Shows one cache inside an inventory slot: its Name, or a rarity-type-"cache" fallback when Name
 * is null, plus artwork fetched through UIImageHandler. Clicking opens the open-cache panel for
 * the stored cache.
 */
using Assets.Code.Components.Interface;
using Assets.UI_Resources.UI_Scripts;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels.OpenCachePanel;
using Starborne.Commons.Entities.Caches;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts.Panels.Inventory.SubPanels.CachePanel {
    public class CacheItem : ViewElementFade {
        private ACache _cache;

        public Image CacheImage;
        public TextMeshProUGUI CacheText;
        public Button Button;

        public void Setup(ACache cache) {
            _cache = cache;
            var cacheName = _cache.Name == null
                ? $"{_cache.CacheRarity} {_cache.CacheType} {"cache"}"
                : _cache.Name;
            CacheText.text = $"{cacheName}";

            // The generic sprite shows until the artwork callback replaces it, so an image from
            // this pooled item's earlier use is not shown while loading.
            CacheImage.sprite = UIImageHandler.Instance.GenericSprite;
            UIImageHandler.Instance.GetCacheArtwork(cache.CacheType, cache.CacheRarity, (sprite) => {
                CacheImage.sprite = sprite;
            });
        }

        public void OnClick() {
            UI_PanelManager.Instance.Show<OpenCachePanelPresenter>().Setup(_cache);
        }
    }
}
