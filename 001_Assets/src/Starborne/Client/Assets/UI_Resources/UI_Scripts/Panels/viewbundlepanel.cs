/*
 * Panel that lists a bundle's contents. Init sets the localized header, and Show fades the main
 * container in after a delay. Callers rebuild the rows under PackItemContainer with Clear and the
 * Create*PackItem methods. Each Create method instantiates its prefab through CreatePackItem and
 * returns that prefab's row component for the caller to set up.
 */
using Assets.Code.Components.Interface;
using Assets.UI_Resources.UI_Scripts;
using DG.Tweening;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels.ViewBundle.BundleItems;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels {
    /// <summary>
    /// Unity keeps a PanelHeader component on the same object as this panel.
    /// </summary>
    [RequireComponent(typeof(PanelHeader))]
    public class ViewBundlePanel : ViewElementFade {
        [Header("Prefabs")]
        public GameObject CardPackItemPrefab;
        public GameObject CachePackItemPrefab;
        public GameObject VanityItemPrefab;
        
        [Header("Elements")]
        public Image PackImage;
        public TextMeshProUGUI PackNameLabel;
        public TextMeshProUGUI PackDescriptionText;
        public RectTransform PackItemContainer;
        public Button ClaimButton;
        public TextMeshProUGUI ClaimLabel;
        public UI_ColorSetterSingle ClaimButtonColorSetter;
        public UI_ColorSetterSingle ClaimButtonBgColorSetter;
        public Button CancelButton;
        public TextMeshProUGUI CancelLabel;
        public CanvasGroup GeneralContainerCanvasGroup;

        public override void Init(AViewElement parent = null) {
            base.Init(parent);

            PanelHeader.SetupHeader("menu_inventory_bundle_details".Loc(false));
        }
        public override void Show(int index = 0) {
            base.Show(index);

            if (FadeOnEnter) {
                // The container starts fully transparent and reaches full opacity over 0.8 s,
                // after a 0.3 s delay.
                GeneralContainerCanvasGroup.alpha = 0;
                GeneralContainerCanvasGroup.DOFade(1, 0.8f).SetDelay(0.3f);
            }
        }

        public void Clear() {
            foreach (Transform child in PackItemContainer) {
                // Destroy takes effect at the end of the frame, so removing children inside this
                // loop is allowed, but the old rows remain until the frame ends.
                Destroy(child.gameObject);
            }
        }

        public CardBundleItem CreateCardPackItem() {
            GameObject packItem = CreatePackItem(CardPackItemPrefab);

            // GetComponent returns null if the prefab has no CardBundleItem, and the same applies
            // in the other Create methods.
            return packItem.GetComponent<CardBundleItem>();
        }

        public CacheBundleItem CreateCachePackItem() {
            GameObject packItem = CreatePackItem(CachePackItemPrefab);
            
            return packItem.GetComponent<CacheBundleItem>();
        }

        public VanityBundleItem CreateVanityPackItem() {
            GameObject packItem = CreatePackItem(VanityItemPrefab);

            return packItem.GetComponent<VanityBundleItem>();
        }

        public GameObject CreatePackItem(GameObject prefab) {
            GameObject packItem = Instantiate(prefab);

            // Passing false keeps the prefab's local position and scale, so the container's layout
            // places the row instead of its world position.
            packItem.transform.SetParent(PackItemContainer, false);

            return packItem;
        }

    }
}
