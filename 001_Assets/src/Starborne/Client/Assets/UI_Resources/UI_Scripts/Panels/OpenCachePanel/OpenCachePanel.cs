/*
 * Runs the card-cache opening screen: the open button, the staggered arrival of received cards,
 * and the reveal-all and claim buttons. When the server answers, OnOpenCacheResponse fades the
 * open button and schedules DisplayCacheContent after DelayBeforeCacheOpening. DisplayCacheContent
 * shuffles the cards, spawns one every 0.2 s and then fades in reveal-all. OnRevealAll can cut the
 * delay short by killing the scheduled call and running its callback directly; it then reveals the
 * spawned cards and shows the claim button. Init must run before Reset, because it fetches the
 * button CanvasGroups that Reset writes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Components.Interface;
using Assets.UI_Resources.UI_Scripts;
using Prosper.Attributes.Cards;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Controls.Cards;
using Starborne.Commons.Entities.Caches.Claimed;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

using Random = System.Random;

namespace Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels.OpenCachePanel
{
    public class OpenCachePanel : ViewElementFade
    {
        [Header("OpenCachePanel Settings")]
        public float DelayBeforeCacheOpening = 4f;
        public float DelayAfterCardClaim;

        public GameObject FlippableCardPrefab;
        public RectTransform CardContainer;

        public Button OpenButton;
        public Button RevealAllButton;
        public Button ClaimButton;

        public float OpenButtonFadeDuration;
        public float ClaimButtonFadeDuration;
        public float ClaimButtonFadeInDelay;
        public float RevealAllButtonFadeDuration;
        public float RevealAllButtonFadeInDelay;

        private CanvasGroup _openButtonFade;
        private CanvasGroup _revealAllButtonFade;
        private CanvasGroup _claimButtonFade;

        /// <summary>
        /// The scheduled call and its callback are kept so that OnRevealAll can cancel the call and
        /// run the callback at once.
        /// </summary>
        private Tween _cacheOpeningDelayedCall;
        /// <summary>
        /// Set inside the callback, so the display step is not run a second time.
        /// </summary>
        private bool _cacheOpeningDelayedComplete;
        private TweenCallback _cacheOpeningCallback;

        /// <summary>
        /// Cards spawned for the current opening. CheckCardsRevealed reads this list.
        /// </summary>
        private List<CardItemFlippable> _cards;

        public override void Show(int index = 0)
        {
            base.Show(index);
            // The 3D cache scene is shown and hidden together with the panel.
            OpenCacheScene.Instance.Show();
        }

        public override void Hide(int count = 0, TweenCallback callBack = null)
        {
            base.Hide(count, callBack);
            OpenCacheScene.Instance.Hide();
        }

        public override void Init(AViewElement parent = null)
        {
            base.Init(parent);

            _openButtonFade = OpenButton.GetComponent<CanvasGroup>();
            _claimButtonFade = ClaimButton.GetComponent<CanvasGroup>();
            _revealAllButtonFade = RevealAllButton.GetComponent<CanvasGroup>();
        }

        /// <summary>
        /// Starts a fresh card list, then spawns the cards in shuffled order.
        /// </summary>
        public void DisplayCacheContent(ClaimedCache claimedCache)
        {
            var r = new Random();
            ResetFlippableCardsList();

            // Shuffle
            var cards = claimedCache.Cards.ToArray();
            var n = cards.Length;
            // Fisher-Yates shuffle: each position c swaps with a random x in [c, n-1], and x never
            // reaches n because NextDouble is below 1. Example: with n = 4, c = 1 and NextDouble
            // 0.9, x = 1 + (int)(0.9 * 3) = 3.
            for (var c = 0; c < n; c++)
            {
                var x = c + (int) (r.NextDouble() * (n - c));
                var value = cards[x];
                cards[x] = cards[c];
                cards[c] = value;
            }
            StartCoroutine(CreateFlippableCards(cards));
        }

        /// <summary>
        /// The wait comes before each card, so 5 cards take 1 s. Reveal-all becomes clickable only
        /// after its fade-in finishes.
        /// </summary>
        private IEnumerator CreateFlippableCards(Card[] cards)
        {
            var i = 0;
            foreach (var card in cards)
            {
                yield return new WaitForSeconds(.2f);

                var flippableCard = CreateFlippableCard();
                flippableCard.Setup(card);

                // Set the panel
                flippableCard.CachePanel = this;

                // Passes the card's position in the shuffled order.
                flippableCard.Show(i);
                _cards.Add(flippableCard);

                i++;
            }

            RevealAllButton.gameObject.SetActive(true);
            _revealAllButtonFade.DOFade(1f, RevealAllButtonFadeDuration).SetDelay(RevealAllButtonFadeInDelay).OnComplete(() =>
            {
                RevealAllButton.interactable = true;
            });
        }

        public CardItemFlippable CreateFlippableCard()
        {
            var g = Instantiate(FlippableCardPrefab);
            g.transform.SetParent(CardContainer, false);
            return g.GetComponent<CardItemFlippable>();
        }

        private void ResetFlippableCardsList()
        {
            _cards = new List<CardItemFlippable>();
        }

        /// <summary>
        /// Starts the reveal-all flow once every spawned card is revealed. All returns true for an
        /// empty list, so it also fires when no card exists yet.
        /// </summary>
        public void CheckCardsRevealed()
        {
            if (_cards.All(c => c.Revealed))
            {
                OnRevealAll();
            }
        }

        /// <summary>
        /// Restores button visibility and alpha, cancels a pending opening and destroys the spawned
        /// cards. Kill(false) ends the delayed call without running its callback.
        /// </summary>
        public void Reset()
        {
            OpenButton.interactable = true;
            OpenButton.gameObject.SetActive(true);
            ClaimButton.gameObject.SetActive(false);
            RevealAllButton.gameObject.SetActive(false);

            _openButtonFade.alpha = 1f;
            _claimButtonFade.alpha = 0f;
            _revealAllButtonFade.alpha = 0f;

            _cacheOpeningDelayedCall.Kill(false);
            _cacheOpeningDelayedComplete = false;
            _cacheOpeningCallback = null;

            // Destroy takes effect at the end of the frame, so the children stay in CardContainer
            // while this loop runs.
            foreach (Transform transform in CardContainer)
            {
                Destroy(transform.gameObject);
            }
        }

        public void OnOpenCacheResponse(ClaimedCache claimedCache)
        {
            _openButtonFade.DOFade(0f, OpenButtonFadeDuration);

            // Captures the claimed cache in a callback, so OnRevealAll can run the same display
            // step early.
            _cacheOpeningCallback = () =>
            {
                DisplayCacheContent(claimedCache);
                _cacheOpeningDelayedComplete = true;
            };
            _cacheOpeningDelayedCall = DOVirtual.DelayedCall(DelayBeforeCacheOpening, _cacheOpeningCallback);
        }

        public void OnRevealAll()
        {
            RevealAllButton.interactable = false;

            _revealAllButtonFade.DOFade(0f, ClaimButtonFadeDuration);

            // Running the callback here starts the card coroutine now instead of after the full
            // delay.
            if (!_cacheOpeningDelayedComplete)
            {
                _cacheOpeningDelayedCall.Kill(false);
                _cacheOpeningCallback();    
            }

            foreach (Transform transform in CardContainer)
            {
                var component = transform.GetComponent<CardItemFlippable>();
                // Only cards that are still hidden are told to reveal.
                if (!component.Revealed)
                {
                    component.Reveal();
                }
            }

            ClaimButton.gameObject.SetActive(true);
            ClaimButton.interactable = true;

            _claimButtonFade.DOFade(1f, ClaimButtonFadeDuration);
        }

        /// <summary>
        /// Disables and fades the claim button, plays the scene outro, and dismisses the panel
        /// after LightOutroDuration.
        /// </summary>
        public void OnClaimCache()
        {
            ClaimButton.interactable = false;

            _claimButtonFade.DOFade(0f, ClaimButtonFadeDuration);
            DOVirtual.DelayedCall(OpenCacheScene.Instance.LightOutroDuration, () =>
            {
                UI_PanelManager.Instance.Dismiss(gameObject);
            });

            OpenCacheScene.Instance.Outro();
        }
    }
}
