/*
 * Fills the achievement panel from the local player's profile. It shows either a per-category list
 * filtered by the completed and incomplete toggles, or a summary page of unclaimed, suggested and
 * recently updated achievements. Setup runs once game-state init completes: it builds the category
 * toggles a single time and selects the summary entry. Filter then takes the list path or the
 * summary path depending on whether the selected category's text parses as an AchievementCategory.
 * List items and summary items are cached in two dictionaries keyed by achievement id and reused
 * across redraws. While the component is enabled, profile and achievement events refresh progress,
 * filtering, category counts and the unclaimed warning.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Code.GameStateManagement;
using DravaRix;
using Starborne;
using Starborne.Achievements;
using Starborne.Client;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels.AchievementReward;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Utility;
using Starborne.ClientModel.Handlers;
using Starborne.Players.Profile;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class AchievementPanelPresenter : Presenter<AchievementPanel>
    {
        /// <summary>
        /// This is the profile the filters read. It is replaced on Setup, on each list redraw and
        /// on profile updates for the local player.
        /// </summary>
        public PlayerProfile Current { get; set; }

        /// <summary>
        /// Holds the text of the selected category item. Filter parses it as an
        /// AchievementCategory, and "Summary" selects the summary page.
        /// </summary>
        private string _currentCategory = string.Empty;

        private bool _showCompleted;

        /// <summary>
        /// The defaults show only incomplete achievements, and Setup pushes these values onto the
        /// two view toggles.
        /// </summary>
        private bool _showIncompleted = true;

        public int Summary_CompletedTimeFrameShown = 7;

        /// <summary>
        /// Summary-page items keyed by achievement id, kept apart from list items because they live
        /// in the summary containers. DisplaySummary destroys any entry that appears in no summary
        /// section.
        /// </summary>
        private readonly Dictionary<short, AchievementItem> _summaryAchievements =
            new Dictionary<short, AchievementItem>();

        /// <summary>
        /// List items keyed by achievement id. They are created on first display and afterwards
        /// only hidden or shown, never destroyed here.
        /// </summary>
        private readonly Dictionary<short, AchievementItem> _achievements = new Dictionary<short, AchievementItem>();

        /// <summary>
        /// The summary entry sits at index 0, and Setup relies on that position when it reselects
        /// the summary.
        /// </summary>
        private readonly List<AchievementCategoryItem> _categories = new List<AchievementCategoryItem>();

        protected void Start()
        {
            // Init completion triggers Setup. Subscribing in Start and unsubscribing in OnDestroy
            // keeps this link for the object's lifetime, regardless of enable state.
            GameStateManager.InitComplete += this.OnInitComplete;
        }

        protected void OnDestroy()
        {
            GameStateManager.InitComplete -= this.OnInitComplete;
        }

        protected void OnEnable()
        {
            // Profile events are handled only while the component is enabled. Enabling also clears
            // pending AchievementUnlocked notifications.
            PlayerProfileHandler.ProfileUpdated += OnProfileUpdated;
            PlayerProfileHandler.AchievementsUpdated += OnAchievementsUpdated;

            Prosper.ClientModel.NotificationRelay.RemoveNotificationsOfType<Prosper.ClientObjects.Notifications.AchievementUnlocked>();
        }

        protected void OnDisable()
        {
            PlayerProfileHandler.ProfileUpdated -= OnProfileUpdated;
            PlayerProfileHandler.AchievementsUpdated -= OnAchievementsUpdated;
        }

        //Setup
        public void Setup(int achievementToExpandId = -1)
        {
            // Existing list items are refreshed before the categories are handled.
            // achievementToExpandId is passed through Filter to the summary page.
            Current = PlayerProfileManager.GetProfile(Prosper.Player.Me.Id);
            foreach (var progress in Current.Achievements) UpdateAchievement(progress.Value);


            // Category items are created only on the first Setup; later calls reuse them and just
            // reselect the summary entry.
            if (_categories.Count == 0)
            {
                var summaryItem = View.CreateCategoryItem();
                var summaryName = "Summary";
                summaryItem.Setup(summaryName, true);
                _categories.Add(summaryItem);
                _currentCategory = summaryName;

                // One item per AchievementCategory value, in enum order, after the summary item.
                foreach (var category in EnumHelper.GetValues<AchievementCategory>())
                {
                    var catCtrl = View.CreateCategoryItem();
                    catCtrl.Setup(category);
                    catCtrl.Toggle.onValueChanged.AddListener(OnCategoryClicked);

                    _categories.Add(catCtrl);
                }

            }

            UpdateCategoryValues();

            // Every Setup returns to the summary page, whichever category was selected before.
            _categories[0].Toggle.isOn = true;
            _currentCategory = _categories[0].CategoryName.text;

            View.ShowCompletedToggle.isOn = _showCompleted;
            View.ShowIncompleteToggle.isOn = _showIncompleted;
            
            Filter(achievementToExpandId);
        }

        // Summary page
        private void SetupSummaryPage(int achievementItemToExpand = -1)
        {
            // Stops any earlier DisplaySummary still spreading its work over frames, so two runs
            // don't fill the containers at once.
            StopAllCoroutines();

            // Completed but unclaimed achievements, newest completion first.
            var unclaimed = Current.Achievements.Values.Where(a => a.Complete && !a.Claimed)
                .OrderByDescending(a => a.DateCompleted)
                .ToList();

            // Incomplete achievements the player has unlocked; only the Deficient ones become
            // suggestions.
            var unlocked = Current.Achievements.Values.Where(a => !a.Complete && Current.HasUnlocked(a.GetAchievement())).ToList();

            var deficientUnlocked = unlocked.Where(a => a.GetAchievement().Category == AchievementCategory.Deficient).ToList();

            // Takes up to 5 unlocked, non-Deficient achievements that are either in progress or
            // claimed, most recently updated first. The three lists never share an achievement:
            // unclaimed requires complete and unclaimed, suggestions require incomplete and
            // Deficient, and recent excludes both Deficient and unclaimed completes.
            var recentlyUpdated =
                Current.Achievements.Values.Where(
                        a => Current.HasUnlocked(a.GetAchievement()) && ((a.GetProgress() > 0 && !a.Complete) || (a.Claimed && a.Complete)) && a.GetAchievement().Category != AchievementCategory.Deficient).OrderByDescending(a => a.LastUpdated)
                    .Take(5).ToList();

            StartCoroutine(DisplaySummary(unclaimed, deficientUnlocked, recentlyUpdated, achievementItemToExpand));
        }

        //Update category values
        private void UpdateCategoryValues()
        {
            // Items flagged IsFakeItem are skipped.
            foreach (var item in _categories.Where(c => !c.IsFakeItem))
            {
                var cat = item;

                // achieved counts every achievement in the category that the player has achieved.
                // total counts only those whose expansion-point requirement the empire meets and
                // whose required achievements are all achieved, and it is 0 when the player has no
                // empire. For example, 10 achievements in a category, of which 4 are reachable and
                // 2 are achieved, gives SetProgress(2, 4).
                var achieved = AchievementProperties.Achievements.Values.Count(a => (a.Category == cat.Category && Current.HasAchieved(a.Id)));

                var total = AchievementProperties.Achievements.Values.Count(a => Prosper.Player.Me.Empire != null && a.RequiredExpansionPoints <= Prosper.Player.Me.Empire.ExpansionPoints && a.Requirements.All(r => Current.HasAchieved(r)) && a.Category == cat.Category);

                cat.SetProgress(achieved, total);
            }
        }

        //Update specific achievement
        public void UpdateAchievement(PlayerAchievement progress)
        {
            if (_achievements == null)
                return;

            // Only list items that already exist are refreshed. Other items get their progress
            // when DisplayAchievementCollection first shows them.
            if (_achievements.ContainsKey(progress.AchievementId))
            {
                _achievements[progress.AchievementId].DisplayProgress(progress);
            }
        }

        public void ToggleShowCompleted(bool isOn)
        {
            // Each toggle change redraws the current category, or the summary page when that is
            // selected.
            _showCompleted = isOn;
            Filter();
        }

        public void ToggleShowIncompleted(bool isOn)
        {
            _showIncompleted = isOn;
            Filter();
        }

        private void Filter(int achievementToExpandId = -1)
        { 
            try
            {
                // Enum.Parse throws when the text names no AchievementCategory member. The catch
                // then opens the summary page if the text is "Summary"; otherwise nothing is
                // redrawn.
                var selectedCat = (AchievementCategory)Enum.Parse(typeof(AchievementCategory), _currentCategory);

                // Keeps unlocked achievements of the category that match a shown state. With the
                // defaults (completed off, incomplete on) only unachieved ones remain, and with
                // both toggles off the list is empty.
                var achievements = AchievementProperties.Achievements.Values
                    .Where(a => a.Category == selectedCat)
                    .Where(a => Current.HasUnlocked(a) && ((_showCompleted && Current.HasAchieved(a.Id)) || (_showIncompleted && !Current.HasAchieved(a.Id))))
                    .ToList();

                DisplayAchievementCollection(achievements);
            }
            catch (Exception)
            {
                if (_currentCategory.Equals("Summary"))
                {
                    View.ShowSummaryPanel();
                    SetupSummaryPage(achievementToExpandId);
                }
            }

            // Runs after either branch, so the scroll position resets on every redraw.
            var scrollHelper = View.ScrollRect.GetComponent<ScrollRectHelper>();
            if (scrollHelper)
                scrollHelper.ResetScrollbarValues();
        }

        private IEnumerator DisplaySummary(List<PlayerAchievement> unclaimed, List<PlayerAchievement> suggestions,
            List<PlayerAchievement> recentlyUpdated, int achievementIdToExpand = -1)
        {
            // Drops cached summary items whose id appears in none of the three new lists, so stale
            // entries disappear while the remaining ones are reused.
            var entriesToRemove = _summaryAchievements.Where(
                    entry => unclaimed.All(a => a.AchievementId != entry.Key) && suggestions.All(a => a.AchievementId != entry.Key) &&
                             recentlyUpdated.All(a => a.AchievementId != entry.Key)).Select(entry => entry.Value)
                .ToList();

            foreach (var achievement in entriesToRemove)
            {
                _summaryAchievements.Remove(achievement.Achievement.Id);
                Destroy(achievement.gameObject);
            }

            //Unclaimed
            if (unclaimed.Any())
            {
                // After each non-empty section is filled, the coroutine waits one frame, which
                // spreads item creation across frames. An empty section's root is hidden instead.
                DisplayForSummaryRoot(View.UnclaimedRoot, View.UnclaimedContainer, unclaimed);
                yield return null;
            }
            else View.UnclaimedRoot.SetActive(false);

            //Suggestions
            if (suggestions.Any())
            {
                DisplayForSummaryRoot(View.SuggestionsRoot, View.SuggestionsContainer, suggestions);
                yield return null;
            }
            else View.SuggestionsRoot.SetActive(false);

            //Recently Unlocked
            if (recentlyUpdated.Any())
            {
                DisplayForSummaryRoot(View.RecentRoot, View.RecentContainer, recentlyUpdated);
                yield return null;
            }
            else View.RecentRoot.SetActive(false);
        }

        private void DisplayForSummaryRoot(GameObject root, RectTransform container, List<PlayerAchievement> achievements)
        {
            root.SetActive(true);

            foreach (var playerAchievement in achievements)
            {
                var achievement = AchievementProperties.Achievements[playerAchievement.AchievementId];
                if (achievement == null)
                    continue;

                AchievementItem item;
                // An item kept from an earlier pass is re-parented into this section's container
                // and moved to the end, so on-screen order follows list order. ExtraContentToggle
                // re-applies the item's own current state.
                if (_summaryAchievements.ContainsKey(achievement.Id))
                {
                    item = _summaryAchievements[achievement.Id];
                    item.transform.SetParent(container, false);
                    item.transform.SetAsLastSibling();
                    item.ExtraContentToggle(item.ExtraContentIsToggled);
                }
                else
                {
                    item = View.CreateAchievementItem(container);

                    _summaryAchievements.Add(achievement.Id, item);
                    item.Display(achievement);
                }
                // Progress is refreshed for reused and new items alike.
                item.DisplayProgress(playerAchievement);
            }
        }

        //Display
        private void DisplayAchievementCollection(IEnumerable<Achievement> achievements)
        {
            // Switching from the summary page back to a category shows the list content again.
            if (!View.Content.gameObject.activeSelf)
            {
                View.ShowAchievementListPanel();
            }

            //Clear existing
            foreach (var achievement in _achievements.Values) achievement.gameObject.SetActive(false);

            // All list items were hidden above, and only those in this collection are shown again.
            // The profile is fetched again so progress reflects the latest data.
            Current = PlayerProfileManager.GetProfile(Prosper.Player.Me.Id);

            foreach (var a in achievements)
            {
                // Indexes the profile's achievements directly, so every displayed achievement
                // needs a player entry.
                var playerAchievement = Current.Achievements[a.Id];

                // Items are created under View.Content on first use and kept for later redraws.
                if (!_achievements.ContainsKey(a.Id))
                {
                    _achievements.Add(a.Id, View.CreateAchievementItem());
                    _achievements[a.Id].Display(a);
                }

                var item = _achievements[a.Id];
                
                item.gameObject.SetActive(true);
                item.ExtraContentToggle(item.ExtraContentIsToggled);
                item.DisplayProgress(playerAchievement);
            }
        }

        public void OnCategoryClicked(bool toggleValue)
        {
            // The selection is read from the group's active toggle, not from the bool argument. No
            // active toggle throws here, and SingleOrDefault throws if more than one toggle is
            // active.
            var toggle = View.CategoryToggleGroup.ActiveToggles().SingleOrDefault();

            if (toggle == null)
            {
                throw new NullReferenceException();
            }

            var categoryItem = toggle.GetComponent<AchievementCategoryItem>();
            var name = categoryItem.CategoryName.text;

            //Don't change unless its a new category
            if (_currentCategory != null && _currentCategory.Equals(name))
                return;

            _currentCategory = name;
            Filter();
        }

        //Listeners
        private void OnProfileUpdated(PlayerProfile obj)
        {
            // Only the local player's profile replaces Current and triggers a redraw and a warning
            // update. Category counts are recomputed for every profile event, using Current.
            if (Prosper.Player.Me.Id == obj.PlayerId)
            {
                Current = obj;
                foreach (var progress in obj.Achievements) UpdateAchievement(progress.Value);
                var hasUnclaimed = Current.Achievements.Values.Any(a => a.Complete && !a.Claimed);
                Filter();
                AchievementWarning.Instance.Toggle(hasUnclaimed);
            }
            UpdateCategoryValues();
        }

        private void OnAchievementsUpdated(IEnumerable<PlayerAchievement> updates)
        {
            // Redraws the current view and the category counts from Current, then toggles the
            // unclaimed-achievement warning.
            var hasUnclaimed = Current.Achievements.Values.Any(a => a.Complete && !a.Claimed);

            Filter();
            UpdateCategoryValues();

            AchievementWarning.Instance.Toggle(hasUnclaimed);
        }

        private void OnInitComplete()
        {
            Setup();
        }
    }
}
