using System.Linq;
using Assets.Code.Components.Interface;
using Prosper.Attributes.Cards;
using Prosper.ClientModel;
using Prosper.ClientObjects.Notifications;
using TMPro;
using UnityEngine;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    /// <summary>
    /// Shows what a received card cache held: the cache notification's title and message, the
    /// prestige and one CardCacheSlot per distinct card with its count.
    /// </summary>
    public class CardCacheReceivedWindow : ViewElementFade
    {
        [Header("Prefabs")]
        public GameObject CardSlotPrefab;

        [Header("Info")]
        public TextMeshProUGUI TitleLabel;
        public TextMeshProUGUI MessageLabel;
        public TextMeshProUGUI PrestigeLabel;
        public Transform CardContainer;

        /// <summary>
        /// Looks the cache up among the player's notifications; a cache with no notification
        /// leaves the window empty.
        /// </summary>
        public void Setup(int cacheId)
        {
            foreach (Transform item in CardContainer)
            {
                Destroy(item.gameObject);
            }

            var received = NotificationRelay.GetNotifications().OfType<CardCacheRecieved>()
                .FirstOrDefault(n => n.CacheId == cacheId);
            if (received == null)
            {
                TitleLabel.text = string.Empty;
                MessageLabel.text = string.Empty;
                PrestigeLabel.text = string.Empty;
                return;
            }

            TitleLabel.text = received.Title;
            MessageLabel.text = received.Message;
            PrestigeLabel.text = received.PrestigeReceived.ToString();

            // Repeated card ids share one slot that shows the count.
            var cards = received.CardsReceived ?? Enumerable.Empty<int>().ToList();
            foreach (var group in cards.GroupBy(id => id))
            {
                var card = CardHandler.GetCardWithId(group.Key);
                if (card == null)
                {
                    Debug.LogWarning($"Card cache {cacheId} holds a non-existent card {group.Key}.");
                    continue;
                }

                var slotObject = Instantiate(CardSlotPrefab);
                slotObject.transform.SetParent(CardContainer, false);
                var slot = slotObject.GetComponent<CardCacheSlot>();
                slot.Setup(group.Count());
                slot.CardItem.Setup(card, true);
            }
        }
    }
}
