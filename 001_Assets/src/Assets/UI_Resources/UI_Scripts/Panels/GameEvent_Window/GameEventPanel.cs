/*
 * Holds the scene references for the game event window and the few helpers that change its parts
 * at runtime. Reward items and selected-fleet items are spawned from prefabs under their
 * containers. The matching Clear methods destroy every child of those containers, while the
 * requirements are a single label that is reset to empty text. The Create methods only append, so
 * a caller rebuilding a list clears it first; otherwise the old items stay next to the new ones.
 */
using Assets.Code.Components.Interface;
using Prosper;
using Prosper.GameEvents;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts.Panels.GameEvent_Window
{
    /// <summary>
    /// Layout of the game event window: the event's name, threat, art and description, its rewards
    /// and requirements, the fleets picked to send with their stats, and the send and ignore
    /// buttons. GameEventPanelPresenter fills it.
    /// </summary>
    public class GameEventPanel : ViewElementFade
    {
        [Header("Event")]
        public TextMeshProUGUI EventTypeAndNameLabel;
        public TextMeshProUGUI DifficultyLabel;
        public TextMeshProUGUI DescriptionLabel;
        public Image EventTypeImage;
        public Image EventArtworkImage;
        public RectTransform MercenariesContainer;

        [Header("Active or pending")]
        public GameObject ActiveContainer;
        public GameObject PendingContainer;
        public TextMeshProUGUI PendingTextLabel;
        public TextMeshProUGUI PendingMercenaryDescriptionLabel;
        public GameObject MissionSelectionInfo;

        [Header("Times")]
        public TextMeshProUGUI TimeUntilExpiresLabel;
        public TextMeshProUGUI TimeUntilExpiresValueLabel;
        public TextMeshProUGUI TimeToCompleteLabel;

        [Header("Rewards")]
        public GameObject RewardPrefab;
        public RectTransform RewardContainer;
        public TextMeshProUGUI RewardLabel;

        [Header("Requirements")]
        public TextMeshProUGUI RequirementLabel;

        [Header("Selected fleets")]
        public GameObject SelectedFleetPrefab;
        public RectTransform SelectedFleetContainer;
        public TextMeshProUGUI StatMainLabel;
        public TextMeshProUGUI StatTotalLabel;
        public TextMeshProUGUI StatMinLabel;
        public TextMeshProUGUI StatReccommendedLabel;
        public TextMeshProUGUI StatSpeedLabel;
        public TextMeshProUGUI MovementPenaltyLabel;
        public TextMeshProUGUI MovementPenaltyValueLabel;

        [Header("Buttons")]
        public Button SendButton;
        public Button IgnoreButton;

        /// <summary>
        /// A reward item for the event under the reward container, named after the event.
        /// </summary>
        public GameObject CreateRewardObject(GameEvent gameEvent)
        {
            // Each call makes a new instance; nothing checks for an existing item with the same
            // name, so calling twice for one event gives two reward items.
            var item = Instantiate(RewardPrefab);
            item.name = gameEvent.Name;
            // Passing false keeps the prefab's local layout values instead of preserving its world
            // position, which suits a layout container.
            item.transform.SetParent(RewardContainer, false);
            return item;
        }

        public void ClearRewards()
        {
            Clear(RewardContainer);
        }

        /// <summary>
        /// The requirements are one text.
        /// </summary>
        public void ClearRequirements()
        {
            RequirementLabel.text = string.Empty;
        }

        public EventWindowFleet CreateSelectedFleetItem(Fleet fleet)
        {
            var item = Instantiate(SelectedFleetPrefab);
            item.name = fleet.Name;
            item.transform.SetParent(SelectedFleetContainer, false);
            // In Unity, GetComponent returns null when the prefab lacks an EventWindowFleet, but
            // the object has still been created and parented by then.
            return item.GetComponent<EventWindowFleet>();
        }

        public void ClearSelected()
        {
            Clear(SelectedFleetContainer);
        }

        private void Clear(RectTransform container)
        {
            // Unity's Destroy is deferred to the end of the frame, so the children remain during
            // the loop and the container empties only afterwards.
            foreach (Transform child in container)
            {
                Destroy(child.gameObject);
            }
        }
    }
}
