/*
 * Fills an achievement popup. Display writes the name and description, clears the summary, and
 * then either fills or empties each reward label. Card and unit rewards become prefab instances
 * under their containers. Display only adds entries and never removes old ones, so Clear has to
 * run before each Display; the presenter's Setup does this.
 */
using Assets.Code.Components.Interface;
using Prosper.Attributes.Cards;
using Starborne.Achievements;
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
   
    /// <summary>
    /// The reward labels and containers are assigned in the Inspector, grouped by the Header
    /// attributes.
    /// </summary>
    public class AchievementRewardPanel : ViewElementFade
    {
        [Header("Prefabs")]
        public GameObject CardRewardItemPrefab;
        public GameObject UnitRewardItemPrefab;

        [Header("Info")]
        public TextMeshProUGUI NameLabel;
        public TextMeshProUGUI DescriptionLabel;
        public TextMeshProUGUI SummaryLabel;

        [Header("Rewards")]
        public TextMeshProUGUI PrestigeLabel;
        public TextMeshProUGUI ExpansionPointsLabel;
        public TextMeshProUGUI PlatLabel;
        public TextMeshProUGUI ResourcesLabel;

        public GameObject CardRewardRoot;
        public RectTransform CardRewardContainer;
        public GameObject UnitRewardRoot;
        public RectTransform UnitRewardContainer;

        public void Display(Achievement a)
        {
            NameLabel.text = a.Name;
            DescriptionLabel.text = a.Description;
            SummaryLabel.text = string.Empty;

            // With no reward the reward labels are emptied and the reward roots hidden.
            if (a.Reward == null)
            {
                PrestigeLabel.text = string.Empty;
                ExpansionPointsLabel.text = string.Empty;
                PlatLabel.text = string.Empty;
                ResourcesLabel.text = string.Empty;
                CardRewardRoot.SetActive(false);
                UnitRewardRoot.SetActive(false);
                return;
            }

            // Only positive amounts are shown. Zero or negative values empty the label, which also
            // overwrites text left from a previous achievement.
            if (a.Reward.Prestige > 0)
            {
                PrestigeLabel.text = $"{a.Reward.Prestige} prestige received";
            }
            else
            {
                PrestigeLabel.text = string.Empty;
            }

            if (a.Reward.Influence > 0)
            {
                ExpansionPointsLabel.text = $"{a.Reward.Influence} influence received";
            }
            else
            {
                ExpansionPointsLabel.text = string.Empty;
            }

            if (a.Reward.Plat > 0)
            {
                PlatLabel.text = $"{a.Reward.Plat} plat recieved";
            }
            else
            {
                PlatLabel.text = string.Empty;
            }

            // ResourcesLabel is rebuilt from the reward's resources converted by
            // AsDynamicResource.
            AddResourceReward(a.Reward.Resources.AsDynamicResource());

            if (a.Reward.Cards != null && a.Reward.Cards.Count > 0)
            {
                CardRewardRoot.SetActive(true);
                // Distinct combined with Count groups duplicate ids. Cards [5,5,9] produce card 5
                // with count 2 and card 9 with count 1, in order of first appearance.
                foreach (int id in a.Reward.Cards.Distinct())
                {
                    AddCardReward(id, a.Reward.Cards.Count(i => i == id));
                }
            }
            else
            {
                CardRewardRoot.SetActive(false);
            }

            if (a.Reward.Ships != null && a.Reward.Ships.Count > 0)
            {
                UnitRewardRoot.SetActive(true);
                // Each key/value pair maps a unit type to its amount and gets one entry.
                foreach (var pair in a.Reward.Ships)
                {
                    AddUnitReward(pair.Key, pair.Value);
                }
            }
            else
            {
                UnitRewardRoot.SetActive(false);
            }
        }

        /// <summary>
        /// Appends an amount followed by a sprite tag for each positive resource. If all three are
        /// zero or less, the label stays empty. Each amount is cast to int, which drops any
        /// fraction, so 12.7 metals shows as "12". The trailing spaces after metal and gas keep the
        /// icons apart.
        /// </summary>
        private void AddResourceReward(Prosper.DynamicResource reward)
        {
            ResourcesLabel.text = string.Empty;
            if (reward.Metals > 0)
            {
                ResourcesLabel.text += $"{(int)reward.Metals}<sprite=\"ResIcons\" name=\"Metal\"> ";
            }
            if (reward.Gases > 0)
            {
                ResourcesLabel.text += $"{(int)reward.Gases}<sprite=\"ResIcons\" name=\"Gas\"> ";
            }
            if (reward.Crystals > 0)
            {
                ResourcesLabel.text += $"{(int)reward.Crystals}<sprite=\"ResIcons\" name=\"Crystal\">";
            }
        }

        /// <summary>
        /// Unity defers Destroy to the end of the frame, so the old children remain in the
        /// containers for the rest of the current frame.
        /// </summary>
        public void Clear()
        {
            foreach (Transform item in CardRewardContainer)
            {
                Destroy(item.gameObject);
            }

            foreach (Transform item in UnitRewardContainer)
            {
                Destroy(item.gameObject);
            }
        }

        /// <summary>
        /// Ids that CardHandler cannot resolve are skipped without any placeholder. The count goes
        /// to the cache slot, and the card itself goes to the slot's CardItem.
        /// </summary>
        private void AddCardReward(int cardId, int count)
        {
            Card card = CardHandler.GetCardWithId(cardId);

            if (card != null)
            {
                GameObject GO = Instantiate(CardRewardItemPrefab);
                // Passing false for worldPositionStays keeps the prefab's local layout relative to
                // the container.
                GO.transform.SetParent(CardRewardContainer, false);

                CardCacheSlot cacheSlot = GO.GetComponent<CardCacheSlot>();
                cacheSlot.Setup(count);

                CardItem item = cacheSlot.CardItem;
                item.Setup(card, true);
            }
        }

        /// <summary>
        /// Unlike cards, unit rewards have no lookup, so every ship pair gets an item.
        /// </summary>
        private void AddUnitReward(Prosper.UnitType type, int count)
        {
            GameObject GO = Instantiate(UnitRewardItemPrefab);
            GO.transform.SetParent(UnitRewardContainer, false);

            AchievementUnitRewardItem rewardItem = GO.GetComponent<AchievementUnitRewardItem>();
            rewardItem.Display(type, count);
        }
    }
}
