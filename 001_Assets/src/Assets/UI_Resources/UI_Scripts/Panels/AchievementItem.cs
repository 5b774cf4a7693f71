/*
 * Shows one achievement as a foldable row with a heading, a description, a progress bar or
 * completion date, one row per trigger, a reward summary and a claim button that asks the server
 * for the reward. Display sets the static text and the fold state. DisplayProgress takes the
 * player's progress and creates or refreshes trigger rows, keyed in Triggers. Reward widgets are
 * built only the first time the row unfolds, and _isSetuped keeps them from being built twice.
 * Folding animates the row's LayoutElement height, the extra content's alpha and the arrow
 * rotation together.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Components.Interface;
using DG.Tweening;
using Prosper;
using Prosper.Attributes.Cards;
using Prosper.UI;
using Starborne.Achievements;
using Starborne.Achievements.Triggers;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Controls.Cards;
using Starborne.Commons.Networking;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class AchievementItem : ViewElement
    {
        [Header("Prefabs")]
        public GameObject TriggerPrefab;
        public GameObject UnitRewardPrefab;
        public GameObject CardRewardPrefab;

        [Header("UI Elements")]
        public TextMeshProUGUI Heading;
        public TextMeshProUGUI Description;
        public TextMeshProUGUI CompletedDisplay;
        public ProgressBar ProgressBar;
        public Image UnfoldArrow;
        public GameObject Content;
        public GameObject ExtraContent;
        public RectTransform TriggerContainer;
        /// <summary>
        /// Keyed by trigger class and ID. UpdateTrigger creates it, so it stays null until the
        /// first DisplayProgress.
        /// </summary>
        public Dictionary<(System.Type, int), AchievementTriggerItem> Triggers;

        [HideInNormalInspector]
        public bool Completed;
        public GameObject UnclaimedRewardIndicator;

        public Button ClaimRewardButton;

        public TextMeshProUGUI PointRewards;
        public RectTransform UnitRewardContainer;
        public RectTransform CardRewardContainer;

        private bool _extraContentIsToggled;
        /// <summary>
        /// Becomes true once SetupExtraContent has run, so the rewards are instantiated a single
        /// time even if the item is later given another achievement.
        /// </summary>
        private bool _isSetuped;
        private readonly Vector3 _foldRotation = Vector3.zero;
        /// <summary>
        /// Arrow rotation is 0 when folded and -90 degrees about Z when unfolded.
        /// </summary>
        private readonly Vector3 _unfoldRotation = Vector3.forward * -90;

        public Achievement Achievement { get; set; }

        public void Display(Achievement achievement, bool state = false)
        {
            Achievement = achievement;
            Heading.text = achievement.Name;
            Description.text = achievement.Description;
            // Shows 0% until DisplayProgress supplies real numbers.
            ProgressBar.SetValueString("0%");
            ExtraContentToggle(state);
        }

        private void SetupExtraContent()
        {
            // "No reward" needs every reward kind at zero. The resource total is cast to int, so a
            // total below 1 counts as none here.
            if (Achievement.Reward.Cards.Count == 0 
                && Achievement.Reward.Ships.Count == 0 
                && Achievement.Reward.Influence == 0
                && Achievement.Reward.Prestige == 0
                && Achievement.Reward.Plat == 0
                && (int) Achievement.Reward.Resources.AsDynamicResource().Total == 0)
            {
                PointRewards.text = "No reward";
            }
            else
            {
                // The XP line assigns instead of appending. The lines after it append with +=,
                // each ending in a newline, so 50 XP and 10 Plat give "50 XP\n10 Plat\n".
                if (Achievement.Reward.Influence > 0)
                {
                    PointRewards.text = string.Format("{0} XP", Achievement.Reward.Influence) + "\n";
                }

                if (Achievement.Reward.Prestige > 0)
                {
                    PointRewards.text += string.Format("{0} Prestige", Achievement.Reward.Prestige) + "\n";     
                }

                if (Achievement.Reward.Plat > 0)
                {
                    PointRewards.text += string.Format("{0} Plat", Achievement.Reward.Plat) + "\n";
                } 

                // The "Resources:" heading depends on the combined total, while each line below
                // checks only its own field.
                if (Achievement.Reward.Resources.AsDynamicResource().Total > 0)
                {
                    PointRewards.text += "Resources:\n";
                }

                if (Achievement.Reward.Resources.Metals > 0)
                {
                    PointRewards.text += string.Format("{0} Metals", Achievement.Reward.Resources.Metals) + "\n";
                }

                if (Achievement.Reward.Resources.Gases > 0)
                {
                    PointRewards.text += string.Format("{0} Gases", Achievement.Reward.Resources.Gases) + "\n";
                }

                if (Achievement.Reward.Resources.Crystals > 0)
                {
                    PointRewards.text += string.Format("{0} Crystals", Achievement.Reward.Resources.Crystals) + "\n";
                }
            }

            var ships = Achievement.Reward.Ships;
            // The container is hidden when there are no ship rewards. Each ship entry's key and
            // value go to its row's Display.
            UnitRewardContainer.gameObject.SetActive(ships.Any());
            foreach (var ship in ships)
            {
                var unitObj = Instantiate(UnitRewardPrefab);
                unitObj.transform.SetParent(UnitRewardContainer, false);

                var item = unitObj.GetComponent<AchievementUnitRewardItem>();
                item.Display(ship.Key, ship.Value);
            }

            // Duplicate IDs collapse into one slot each, and the repeat count becomes the slot
            // quantity. Example: Cards {7, 7, 9} give a slot for 7 with quantity 2 and a slot for
            // 9 with quantity 1.
            var rawCards = Achievement.Reward.Cards.Distinct();
            // Materialises the distinct sequence once, so that Any and the foreach do not each
            // enumerate Distinct again.
            var cards = rawCards as int[] ?? rawCards.ToArray();
            CardRewardContainer.gameObject.SetActive(cards.Any());

            foreach (var cId in cards)
            {
                var card = CardHandler.GetCardWithId(cId);
                // An unknown ID only logs a warning, and the slot is still created with the lookup
                // result.
                if (card == null)
                {
                    Debug.LogWarning("Achievement has a non-existant card as a reward.");
                }

                var cardObj = Instantiate(CardRewardPrefab);
                cardObj.transform.SetParent(CardRewardContainer, false);
                var cardUi = cardObj.GetComponent<CardCacheSlot>();
                var qtyOfThisCard = Achievement.Reward.Cards.Count(c => c == cId);
                cardUi.Setup(qtyOfThisCard);
                cardUi.CardItem.Setup(card, true);
            }
        }

        /// <summary>
        /// Sums Progress and Needed over all triggers, refreshing each trigger row along the way,
        /// and then shows either the completion date or the summed percentage. Example: triggers at
        /// 3/5 and 2/5 sum to 5/10, which shows as 50%.
        /// </summary>
        public void DisplayProgress(PlayerAchievement playerAchievement)
        {
            var totalProgress = 0;
            var totalNeeded = 0;
            foreach (var achievementTrigger in playerAchievement.Triggers)
            {
                totalProgress += achievementTrigger.Progress;
                totalNeeded += achievementTrigger.Needed;
                UpdateTrigger(achievementTrigger);
            }

            Completed = playerAchievement.Complete;
            if (playerAchievement.Complete)
            {
                ProgressBar.gameObject.SetActive(false);
                CompletedDisplay.gameObject.SetActive(true);
                CompletedDisplay.text = string.Format("Completed - {0}", playerAchievement.DateCompleted.ToString("dd/MM/yyyy HH:mm:ss"));
            }
            else if (totalNeeded > 0)
            {
                var percentCompleted = (((double) totalProgress)/((double) totalNeeded))*100;
                CompletedDisplay.gameObject.SetActive(false);
                ProgressBar.gameObject.SetActive(true);
                ProgressBar.Set(totalProgress, totalNeeded);
                // The "0.#" format keeps at most one decimal, so 2 of 3 shows "66.7%" and 5 of 10
                // shows "50%".
                ProgressBar.SetValueString(string.Format("{0:0.#}%", percentCompleted));
            }

            // The indicator and the claim button appear only when the achievement is complete but
            // not yet claimed.
            UnclaimedRewardIndicator.SetActive(playerAchievement.Complete && !playerAchievement.Claimed);
            ClaimRewardButton.gameObject.SetActive(playerAchievement.Complete && !playerAchievement.Claimed);
        }

        /// <summary>
        /// Refreshes the existing row for this trigger, or instantiates a row, registers it under
        /// its key and parents it to TriggerContainer.
        /// </summary>
        private void UpdateTrigger(AAchievementTrigger trigger)
        {
            if (Triggers == null)
            {
                Triggers = new Dictionary<(System.Type, int), AchievementTriggerItem>();
            }
            // Triggers are matched by class and ID, since IDs may repeat across classes.
            var key = (trigger.GetType(), (int)trigger.ID);
            if (Triggers.ContainsKey(key))
            {
                Triggers[key].Display(trigger);
            }
            else
            {
                var active = Instantiate(TriggerPrefab);
                var trig = active.GetComponent<AchievementTriggerItem>();
                trig.Display(trigger);
                Triggers.Add(key, trig);
                trig.transform.SetParent(TriggerContainer, false);
                // Places the row at its trigger ID so that rows are ordered by ID.
                trig.transform.SetSiblingIndex(trigger.ID); // sort hierarchy
            }
        }

        public bool ExtraContentIsToggled { get { return _extraContentIsToggled; } }
        public void ExtraContentToggle() { ExtraContentToggle(!_extraContentIsToggled); }
        /// <summary>
        /// Records the fold state, builds the rewards on the first unfold, then animates. Unity
        /// cannot start a coroutine on an inactive object, which is why the activeInHierarchy check
        /// is there. StopAllCoroutines keeps an older pending animation from applying a stale
        /// state.
        /// </summary>
        public void ExtraContentToggle(bool state)
        {
            _extraContentIsToggled = state;
            if (state && !_isSetuped)
            {
                SetupExtraContent();
                _isSetuped = true;
            }

            if (gameObject.activeInHierarchy)
            {
                StopAllCoroutines();
                StartCoroutine(ExtraContentToggleAnim(state));
            }

            // The arrow rotates over 0.3 s even when the height animation is skipped.
            UnfoldArrow.transform.DORotate(!state ? _foldRotation : _unfoldRotation, 0.3f);
        }

        private IEnumerator ExtraContentToggleAnim(bool state)
        {
            // Waits one frame, so the measurement below comes after this frame's changes, such as
            // rewards built on the first unfold.
            yield return null;
            var le = GetComponent<LayoutElement>();
            var canvas = ExtraContent.GetComponent<CanvasGroup>();
            // Stops any running fade before a new one starts.
            canvas.DOKill();

            if (state)
            {
                canvas.DOFade(1f, 0.2f);

                // The unfolded height is minHeight plus the first child's rect height. Example: a
                // minHeight of 80 and a 200-high child give a preferred height of 280.
                var startingHeight = le.minHeight;
                var rRect = transform.GetChild(0) as RectTransform;
                var newHeight = startingHeight + rRect.rect.height;

                le.DOPreferredSize(new Vector2(le.minWidth, newHeight), .3f);
            }
            else
            {
                // Folding hides the extra content at once and shrinks the row back to minHeight
                // over 0.3 s.
                canvas.alpha = 0;
                canvas.DOFade(0f, 0.2f);
                le.DOPreferredSize(new Vector2(le.minWidth, le.minHeight), .3f);
            }
        }

        /// <summary>
        /// Sends the claim with the selected cell's station, or the player's capital if no station
        /// is selected, plus this achievement's ID. Nothing here changes the UI; the claimed state
        /// arrives through a later DisplayProgress.
        /// </summary>
        public void ClaimReward()
        {
            var station = CellSelector.SelectedCell.Station ?? Player.Me.Empire.Capital;
            NetworkRelay.SendOperation(OperationCode.ClaimAchievementReward, new ParameterPair(ParameterCode.StationId, station.Id), new ParameterPair(ParameterCode.AchievementId, Achievement.Id));
        }
    }
}
