/*
 * Drives the RankingPanel by fetching one page of rankings at a time from the server. Toggles,
 * column clicks, footer buttons and page buttons all go through ShowFor, which checks the
 * type/category pair, sends GET_RANKINGS and updates the footer and side panel. OnRankingsReceived
 * then copies the packet's type, category, items and paging into fields and rebuilds the rows.
 * Ready is false from each request until a response arrives, and the handlers that check it ignore
 * input in the meantime. The loading view is applied only half a second after a request, so an
 * answer that comes back sooner never shows it.
 */
using System;
using System.Linq;
using Assets.Code.Components.Interface.Controls.ListView;
using Assets.UI_Resources.UI_Scripts;
using Assets.UI_Resources.UI_Scripts.Panels;
using ExitGames.Client.Photon;
using Prosper;
using Prosper.ClientObjects.Rankings;
using Prosper.Entities;
using Starborne.Client.Assets.Code.Components.Network;
using Starborne.Commons;
using Starborne.Commons.ClientObjects.Rankings;
using Starborne.Commons.Entities;
using Starborne.Commons.Networking;
using Starborne.Commons.Rankings;
using UnityEngine;

namespace Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels.Rankings
{
    public partial class RankingPanelPresenter : Presenter<RankingPanel>
    {
        /// <summary>
        /// This is set to the current time on each successful response.
        /// </summary>
        public DateTime TimeOfLastRefresh = StarTime.Now;
        public TimeSpan RefreshInterval = TimeSpan.FromSeconds(30d);

        /// <summary>
        /// This is the default page size sent with every request unless GetRankings is given
        /// another value.
        /// </summary>
        private const int ItemsPerPage = 10;
        private RankingType _currentRankingType;
        private RankingCategory _currentCategory;
        private ARanking[] _rankings;
        private int _page;
        private int _pagesTotal;
        /// <summary>
        /// {0:00} only pads to at least two digits, so day and month print as 05 and 03 while a
        /// four-digit year prints in full.
        /// </summary>
        private string _dateformat = UI_Manager.Monospace(Extras.Primary("{0:00}/{1:00}/{2:00}"), 2.5f);
        private string _timeformat = UI_Manager.Monospace(Extras.Primary("{0:00}:{1:00}:{2:00}"), 2.5f);
        private string _weekformat = "Current week:\nStarted {0}\nEnds {1}\n{2}";

        /// <summary>
        /// This is the row for the player's own empire on player lists, or for their alliance on
        /// alliance lists. It is null when that row is not on the current page, and any other type
        /// throws.
        /// </summary>
        private ARanking ItemOfInterest
        {
            get
            {
                switch (_currentRankingType)
                {
                    case RankingType.PLAYER_TOTAL:
                    case RankingType.PLAYER_WEEKLY:
                        return _rankings.SingleOrDefault(x => x.Id == Player.Me.Empire.Id);
                    case RankingType.ALLIANCE_TOTAL:
                    case RankingType.ALLIANCE_WEEKLY:
                        return _rankings.SingleOrDefault(x => x.Id == Player.Me.Empire.AllianceId);
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Ready is false while a request is outstanding, and also after enabling until the first
        /// response.
        /// </summary>
        private bool Ready { get; set; }

        protected void Awake()
        {
            // Pages are counted from 1, and these values are restored on disable.
            _page = 1;
            _pagesTotal = 1;
        }

        protected void OnEnable()
        {
            Ready = false;
            NetworkRelay.AddListener(OperationCode.GET_RANKINGS, OnRankingsReceived);
        }

        protected void OnDisable()
        {
            _page = 1;
            _pagesTotal = 1;
            NetworkRelay.RemoveListener(OperationCode.GET_RANKINGS, OnRankingsReceived);

            View.ClearList();
        }

        /// <summary>
        /// Resets the tabs to the player list and loads its points ranking at page 1. It calls
        /// ShowFor directly, so it works while Ready is still false.
        /// </summary>
        public void Setup()
        {
            View.AllianceToggle.isOn = false;
            View.WeeklyToggle.isOn = false;
            View.PlayerToggle.isOn = true;

            ShowFor(RankingType.PLAYER_TOTAL, RankingCategory.POINTS);
        }

        public void GetRankings(RankingType type, RankingCategory category, int page,
            int itemsPerPage = ItemsPerPage)
        {
            Ready = false;
            NetworkRelay.SendOperation(OperationCode.GET_RANKINGS,
                new ParameterPair(ParameterCode.TYPE, type),
                new ParameterPair(ParameterCode.CATEGORY, category),
                new ParameterPair(ParameterCode.PAGE, page),
                new ParameterPair(ParameterCode.ITEMS_PER_PAGE, itemsPerPage)
                );
            // This schedules the loading-state check for 0.5 s later. A separate coroutine is
            // started for each request.
            UpdateLoadingDelayed();
        }

        private void SetupRankings()
        {
            View.ClearList();
            View.CreateListHeader(_currentRankingType, OnColumnClicked);

            // The item of interest is read once, so every row is compared by reference against the
            // same object.
            ARanking itemOfInterest = ItemOfInterest;
            foreach (ARanking ranking in _rankings)
            {
                // Divider rows go on both sides of the player's own row, framing it within the
                // list.
                if (ranking == itemOfInterest)
                {
                    View.CreateDividerItem();
                }

                View.CreateRowItem(_currentRankingType, ranking);

                if (ranking == itemOfInterest)
                {
                    View.CreateDividerItem();
                }
            }
        }

        /// <summary>
        /// The categories the list of type shows a column for, as its rows fill them; none for an
        /// unknown type.
        /// </summary>
        private static RankingCategory[] GetCategoriesValidFor(RankingType type)
        {
            switch (type)
            {
                case RankingType.PLAYER_TOTAL:
                    return new[] { RankingCategory.CLAIMS, RankingCategory.MISSIONS, RankingCategory.LOOT, RankingCategory.POINTS };
                case RankingType.PLAYER_WEEKLY:
                    return new[] { RankingCategory.LOOT, RankingCategory.MISSIONS, RankingCategory.ATTACK, RankingCategory.DEFENCE };
                case RankingType.ALLIANCE_TOTAL:
                case RankingType.ALLIANCE_WEEKLY:
                    return new[] { RankingCategory.CLAIMS, RankingCategory.POINTS, RankingCategory.STRATEGIC_POINTS };
                default:
                    return new RankingCategory[0];
            }
        }

        private void ShowFor(RankingType type, RankingCategory category, int page = 1)
        {
            // Pairs outside GetCategoriesValidFor are dropped without a request. For example,
            // clicking the Points column on the weekly player list (LOOT, MISSIONS, ATTACK,
            // DEFENCE) does nothing.
            if (!GetCategoriesValidFor(type).Contains(category))
                return;

            // Type and category are stored before the answer arrives, so the footer and side panel
            // already match the requested list.
            _currentRankingType = type;
            _currentCategory = category;

            GetRankings(type, category, page);
            UpdateFooterButtons();
            UpdateSidePanel();
            // This fades the rows present now; SetupCurrentPage animates again once the new rows
            // arrive.
            View.AnimateRowList();
        }

        #region LISTENERS

        public void OnColumnClicked(ColumnCode code, bool state)
        {
            // The state argument is ignored. Each mapped column reloads page 1 in its category,
            // subject to ShowFor's check, and other codes do nothing.
            switch (code)
            {
                case ColumnCode.Claim:
                    ShowFor(_currentRankingType, RankingCategory.CLAIMS);
                    break;
                case ColumnCode.Points:
                    ShowFor(_currentRankingType, RankingCategory.POINTS);
                    break;
                case ColumnCode.Loot:
                    ShowFor(_currentRankingType, RankingCategory.LOOT);
                    break;
                case ColumnCode.Mission:
                    ShowFor(_currentRankingType, RankingCategory.MISSIONS);
                    break;
                case ColumnCode.StrategicPoints:
                    ShowFor(_currentRankingType, RankingCategory.STRATEGIC_POINTS);
                    break;
                case ColumnCode.Attack:
                    ShowFor(_currentRankingType, RankingCategory.ATTACK);
                    break;
                case ColumnCode.Defense:
                    ShowFor(_currentRankingType, RankingCategory.DEFENCE);
                    break;
                default:
                    return;
            }
        }

        public void OnSummaryClicked()
        {
            if (!Ready)
                return;

            // Reloads page 1 of the current list and category.
            ShowFor(_currentRankingType, _currentCategory);
        }

        public void OnMyPositionClicked()
        {
            if (!Ready)
                return;

            // Page -1 is passed to the server unchanged, and the page number shown afterwards is
            // whatever the response's Page field holds.
            ShowFor(_currentRankingType, _currentCategory, -1);
        }

        public void TogglePlayerList(bool isOn)
        {
            // Off events are ignored, so switching tabs in the group loads only the newly selected
            // list. Each tab opens in its own default category: POINTS for the player total,
            // STRATEGIC_POINTS for both alliance lists, and LOOT for the weekly player list.
            if (!Ready || !isOn)
                return;

            ShowFor(RankingType.PLAYER_TOTAL, RankingCategory.POINTS);
        }

        public void ToggleAllianceList(bool isOn)
        {
            if (!Ready || !isOn)
                return;

            ShowFor(RankingType.ALLIANCE_TOTAL, RankingCategory.STRATEGIC_POINTS);
        }

        public void ToggleWeeklyList(bool isOn)
        {
            if (!Ready || !isOn)
                return;

            ShowFor(RankingType.PLAYER_WEEKLY, RankingCategory.LOOT);
        }

        public void ToggleWeeklyAllianceList(bool isOn)
        {
            if (!Ready || !isOn)
                return;

            ShowFor(RankingType.ALLIANCE_WEEKLY, RankingCategory.STRATEGIC_POINTS);
        }

        #endregion

        #region CALLBACK

        private void OnRankingsReceived(OperationResponse response)
        {
            // On an error the old list stays as it is; only the loading state is lifted.
            if (response.ReturnCode != ErrorCode.OK)
            {
                Ready = true;
                UpdateLoading();
                return;
            }

            RankingsPacket packet = response.Parameters.Get<RankingsPacket>(ParameterCode.PAYLOAD);
            TimeOfLastRefresh = StarTime.Now;
            // Type, category and page come from the packet rather than from the request, so later
            // paging and column clicks continue from what the server answered.
            _currentRankingType = packet.RankingType;
            _currentCategory = packet.RankingCategory;
            _rankings = packet.Items;
            _pagesTotal = packet.PagesTotal;
            _page = packet.Page;
            Ready = true;
            UpdateLoading();

            SetupCurrentPage();
        }

        private void SetupCurrentPage()
        {
            SetupRankings();
            UpdatePageNumber();
            View.AnimateRowList();
        }

        public void PreviousPage()
        {
            // Paging stays within 1 to _pagesTotal; for example, on page 3 of 3 NextPage does
            // nothing.
            if (_page > 1)
            {
                ShowFor(_currentRankingType, _currentCategory, _page - 1);
            }
        }

        public void NextPage()
        {
            if (_page < _pagesTotal)
            {
                ShowFor(_currentRankingType, _currentCategory, _page + 1);
            }
        }
        #endregion


        #region UI control
        private void UpdatePageNumber()
        {
            View.PageControlContainer.SetActive(true);
            // The label shows the page and the total, for example 2/7.
            View.PageNumberLabel.text = $"{_page}/{_pagesTotal}";
        }

        public void UpdateFooterButtons()
        {
            // The summary and my-position buttons exist only for the all-time lists; weekly lists
            // hide both.
            if (_currentRankingType == RankingType.PLAYER_TOTAL || _currentRankingType == RankingType.ALLIANCE_TOTAL)
            {
                SetFooterButtonsActiveStatus(true, true);
            }
            else
            {
                SetFooterButtonsActiveStatus(false, false);
            }
        }

        public void UpdateSidePanel()
        {
            if (_currentRankingType == RankingType.PLAYER_WEEKLY ||
                _currentRankingType == RankingType.ALLIANCE_WEEKLY)
            {
                View.SidePanelRoot.SetActive(true);
                // The countdown is written once here, and nothing in this class refreshes it while
                // the panel stays open.
                UpdateWeeklyCountdown();
            }
            else
            {
                View.SidePanelRoot.SetActive(false);
            }
        }

        private void UpdateWeeklyCountdown()
        {
            if (_currentRankingType == RankingType.PLAYER_WEEKLY ||
                _currentRankingType == RankingType.ALLIANCE_WEEKLY)
            {
                // DayOfWeek counts from Sunday = 0, so the week runs from Sunday midnight to the
                // next Sunday midnight. On a Wednesday (3) at 15:00, start is the Sunday three
                // days back at 00:00 and end is the Sunday four days ahead at 00:00. The remaining
                // span of 3 days 9 h 0 min prints as 03:09:00.
                DateTime start = StarTime.Now - TimeSpan.FromDays((int) StarTime.Now.DayOfWeek);
                DateTime end = StarTime.Now + TimeSpan.FromDays(7 - (int) StarTime.Now.DayOfWeek);
                start = new DateTime(start.Year, start.Month, start.Day);
                end = new DateTime(end.Year, end.Month, end.Day);
                // The time left measures the untruncated current time against the
                // midnight-truncated end.
                var span = end - StarTime.Now;

                View.SidePanelContent.text =
                    string.Format(_weekformat, string.Format(_dateformat, start.Day, start.Month, start.Year),
                        string.Format(_dateformat, end.Day, end.Month, end.Year),
                        string.Format(_timeformat, span.Days, span.Hours, span.Minutes));
            }
        }

        private void SetFooterButtonsActiveStatus(bool summaryVisible, bool myPositionVisible)
        {
            View.SummaryButton.gameObject.SetActive(summaryVisible);
            View.MyPositionButton.gameObject.SetActive(myPositionVisible);
        }

        private void UpdateLoading()
        {
            View.Content.SetActive(Ready);
            View.LoadingContent.SetActive(!Ready);
            // The footer and paging buttons are locked together with the content while a request
            // is not ready.
            View.SummaryButton.interactable = Ready;
            View.MyPositionButton.interactable = Ready;
            View.PreviousPageButton.interactable = Ready;
            View.NextPageButton.interactable = Ready;
        }

        private void UpdateLoadingDelayed()
        {
            // WaitForSeconds runs on scaled time, so the delay follows Time.timeScale.
            StartCoroutine(WaitUntilUpdate(0.5f));
        }

        private System.Collections.IEnumerator WaitUntilUpdate(float waitForSeconds)
        {
            yield return new WaitForSeconds(waitForSeconds);
            // If the response has already arrived, this only reapplies the ready state; otherwise
            // it shows the loading view.
            UpdateLoading();
        }
        #endregion
    }
}
