/*
 * Backs the achievements screen. It holds the prefab and container references, creates achievement
 * entries and category toggles under their containers, and switches between the list content and
 * the summary panel. The presenter calls its create, show and clear methods. Opening or closing
 * the panel clears pending achievement-unlocked notifications.
 */
using Assets.Code.Components.Interface;
using Assets.Code.GameStateManagement;
using Prosper.ClientModel;
using Prosper.ClientObjects.Notifications;
using Starborne.Achievements;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels.AchievementReward;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Utility;
using Starborne.ClientModel.Handlers;
using Starborne.Players.Profile;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    /// <summary>
    /// PanelHeader must sit on the same object, because Init sets its title.
    /// </summary>
    [RequireComponent(typeof (PanelHeader))]
    public class AchievementPanel : ViewElementFade
    {
        [Header("Prefabs")]
        public GameObject AchievementPrefab;

        public GameObject SeperatorPrefab;
        public GameObject CategoryPrefab;

        [Header("UI Elements")]
        public ScrollRect ScrollRect;

        public RectTransform Content;
        public GameObject SummaryPanel;
        public Toggle ShowCompletedToggle;
        public Toggle ShowIncompleteToggle;
        /// <summary>
        /// Each category item created by CreateCategoryItem joins this group.
        /// </summary>
        public ToggleGroupCustom CategoryToggleGroup;
        public RectTransform CategoryContainer;

        [Header("Summary Panel")]
        public RectTransform SummaryContainer;

        /// <summary>
        /// Each summary section pairs a root, which the presenter shows or hides, with a container
        /// for its entries; ClearSummary empties all three containers.
        /// </summary>
        public GameObject UnclaimedRoot;
        public RectTransform UnclaimedContainer;
        public GameObject SuggestionsRoot;
        public RectTransform SuggestionsContainer;
        public GameObject RecentRoot;
        public RectTransform RecentContainer;

        public override void Init(AViewElement parent = null)
        {
            base.Init(parent);

            PanelHeader.SetupHeader("Achievements");
        }

        public override void OnToggle(bool state)
        {
            base.OnToggle(state);

            // This runs on both opening and closing, so pending AchievementUnlocked notifications
            // are cleared either way.
            NotificationRelay.RemoveNotificationsOfType<AchievementUnlocked>();
        }

        public AchievementItem CreateAchievementItem()
        {
            // Entries created without an explicit container go under Content, the per-category
            // list area.
            return CreateAchievementItem(Content);
        }

        public AchievementItem CreateAchievementItem(RectTransform container)
        {
            var taskGo = Instantiate(AchievementPrefab);
            // Passing false keeps the prefab's local layout values instead of preserving its world
            // position under the new parent.
            taskGo.transform.SetParent(container, false);

            var task = taskGo.GetComponent<AchievementItem>();

            return task;
        }

        public AchievementCategoryItem CreateCategoryItem()
        {
            var taskGo = Instantiate(CategoryPrefab);
            taskGo.transform.SetParent(CategoryContainer, false);

            var task = taskGo.GetComponent<AchievementCategoryItem>();
            // Sharing one group makes the category toggles act as a single selection.
            task.Toggle.group = CategoryToggleGroup;

            return task;
        }

        public void ShowSummaryPanel()
        {
            // These two methods always leave exactly one of the list content and the summary panel
            // active.
            Content.gameObject.SetActive(false);
            SummaryPanel.SetActive(true);
        }

        public void ShowAchievementListPanel()
        {
            Content.gameObject.SetActive(true);
            SummaryPanel.SetActive(false);
        }

        //Clear children
        public void Clear()
        {
            // Only category toggles are destroyed here; entries under Content stay. Destroy takes
            // effect at the end of the frame, so the children are still present until then.
            foreach (Transform child in CategoryContainer) Destroy(child.gameObject);
        }

        public void ClearSummary()
        {
            foreach (Transform child in UnclaimedContainer) Destroy(child.gameObject);
            foreach (Transform child in SuggestionsContainer) Destroy(child.gameObject);
            foreach (Transform child in RecentContainer) Destroy(child.gameObject);
        }
    }
}
