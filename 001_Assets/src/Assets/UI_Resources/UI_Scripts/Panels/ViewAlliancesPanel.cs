/*
 * Shows a searchable, paged list of alliances whose leader is not an NPC, largest first, and
 * refreshes rows when alliance events arrive. Setup takes a snapshot from AllianceHandler, and a
 * search filters that snapshot by a case-insensitive substring of the name. PopulateItems cuts the
 * filtered sequence into the current page, hands it to AlliancesListView and then runs
 * UpdateControls to sync the pager. _currentPage is shared by all of these, and both Setup and a
 * search reset it to 0. Event handlers are attached in OnEnable and detached in OnDisable, so they
 * only run while the panel is enabled.
 */
namespace Assets.UI_Resources.UI_Scripts.Panels
{
    using Starborne.Client.Handlers;
    using Prosper;
    using Prosper.Entities.Alliances;
    using Prosper.Entities.Empires;
    using DravaRix;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;
    using Assets.UI_Resources.UI_Scripts.Panels.SubPanels;

    public class ViewAlliancesPanel : AAllianceSubPanel
    {
        public TMP_InputField SearchField;

        /// <summary>
        /// Snapshot from the last Setup. Every search filters this list, never the previous search
        /// result.
        /// </summary>
        private List<Alliance> _alliances = new List<Alliance>();

        /// <summary>
        /// After a search this holds a deferred LINQ query, so each Count() or Skip runs the filter
        /// and sort over _alliances again.
        /// </summary>
        private IEnumerable<Alliance> _filteredAlliances;

        /// <summary>
        /// The page last passed to the list view. Application events check against it.
        /// </summary>
        private IEnumerable<Alliance> _currentlyInView;

        public AlliancesListView AlliancesListView;

        [Header("Page Selection")]
        public int ItemsPerPage;

        public GameObject PageSelector;

        public TextMeshProUGUI PageNumberDisplay;

        public Button NextPageButton;

        public Button PrevPageButton;

        private int _currentPage;

        /// <summary>
        /// Rounds up, so 25 alliances at 10 per page gives ceiling(2.5) = 3 pages, and an empty
        /// filter result gives 0.
        /// </summary>
        private int TotalPages
        {
            get
            {
                return (int)Math.Ceiling((double)_filteredAlliances.Count() / (double)ItemsPerPage);
            }
        }

        public override void OnEnable()
        {
            // Listen to events
            base.OnEnable();
            // The events are reached through the type, so this is static state. Detaching in
            // OnDisable stops a disabled panel from still receiving callbacks.
            AllianceHandler.AllianceRelationChanged += AllianceHandler_AllianceRelationChanged;
            AllianceHandler.AllianceApplicationReceived += OnAllianceApplicationsUpdated;
            AllianceHandler.AllianceApplicationRemoved += OnAllianceApplicationsUpdated;
            AllianceHandler.AllianceColorChanged += OnAllianceColorChanged;
        }

        public override void OnDisable()
        {
            // Release events
            base.OnDisable();
            AllianceHandler.AllianceRelationChanged -= AllianceHandler_AllianceRelationChanged;
            AllianceHandler.AllianceApplicationReceived -= OnAllianceApplicationsUpdated;
            AllianceHandler.AllianceApplicationRemoved -= OnAllianceApplicationsUpdated;
            AllianceHandler.AllianceColorChanged -= OnAllianceColorChanged;
        }

        #region Setup

        public override void Setup()
        {
            _currentPage = 0;
            SearchField.text = string.Empty;
            // ToList materializes the query, so both fields share one list until a search replaces
            // _filteredAlliances.
            _filteredAlliances = _alliances = AllianceHandler.Instance.GetAll().Where(a => !a.GetLeaderPlayer().IsNpc).OrderByDescending(a => a.GetAllMembers().Count()).ToList();

            PopulateItems();
        }

        #endregion

        /// <summary>
        /// The id is ignored, and the full list is always shown.
        /// </summary>
        public override void Setup(int allianceId)
        {
            Setup();
        }

        #region Events

        /// <summary>
        /// Handles searches in the search field
        /// </summary>
        /// <param name="value">The string of all characters in the search field</param>
        public void OnSearchFieldValueChanged(string value)
        {
            // With an empty snapshot the search does nothing and the page stays as it is.
            if (_alliances.Count == 0)
            {
                return;
            }
            if (value.Length == 0)
            {
                _filteredAlliances = _alliances;
            }
            // Reset pagination state
            _currentPage = 0;

            // Update the results not in view
            _filteredAlliances = _alliances.Where(a => a.Name.ToLower().Contains(value.ToLower()))
                .OrderByDescending(a => a.GetAllMembers().Count());

            // Update whole list
            PopulateItems();
        }

        #endregion

        #region Paging

        /// <summary>
        /// Takes whatever is in the current page and populates a list view with it
        /// </summary>
        private void PopulateItems()
        {
            // List =======================================
            _currentlyInView = _filteredAlliances.Skip(_currentPage * ItemsPerPage).Take(ItemsPerPage);

            // Finally tell the UI to display what we've setup
            AlliancesListView.Initialize(_currentlyInView);

            // Update prev / next page buttons to reflect changes
            UpdateControls();
        }

        /// <summary>
        /// Updates the page paginator controls
        /// </summary>
        private void UpdateControls()
        {
            // Hide the controls if there's only 1 page
            if (TotalPages <= 1)
            {
                PageSelector.SetActive(false);
            }
            else
            {
                PageSelector.SetActive(true);

                // Disable prev/next buttons if we're at the end
                PrevPageButton.interactable = _currentPage > 0;
                // With 3 pages, Next is enabled on pages 0 and 1 and disabled on page 2.
                NextPageButton.interactable = _currentPage < (TotalPages - 1);

                // Indicate users are one-indexed to make incrementing / decrementing pages intuitive
                PageNumberDisplay.text = string.Format("{0} | {1}", _currentPage + 1, TotalPages);
            }
        }

        /// <summary>
        /// Itterates forward through alliances list
        /// </summary>
        public void ShowNextPage()
        {
            _currentPage = Math.Min(_currentPage + 1, TotalPages);
            PopulateItems();
        }

        /// <summary>
        /// Iterates backwards through alliance list
        /// </summary>
        public void ShowPrevPage()
        {
            // Never goes below 0. At page 0 the same page is simply rebuilt.
            _currentPage = Math.Max(_currentPage - 1, 0);
            PopulateItems();
        }

        #endregion

        #region Events

        private void AllianceHandler_AllianceRelationChanged(Alliance alliance, Alliance otherAlliance)
        {
            // Only relation changes made by the local player's own alliance matter here. The row
            // refreshed is the other alliance's.
            if (Player.Me.Alliance() != alliance)
            {
                return;
            }

            // Items holds only the current page's rows, so an alliance on another page gives null
            // and is skipped.
            var item = AlliancesListView.Items.FirstOrDefault(a => a.Alliance.Id == otherAlliance.Id);
            if (item != null)
            {
                item.UpdateValues(otherAlliance);
            }
        }

        private void OnAllianceColorChanged(Alliance alliance)
        {
            // Colour changes for the player's own alliance are ignored. For other alliances, only
            // a row on the current page is refreshed.
            if (Player.Me.Alliance() == alliance)
            {
                return;
            }

            var item = AlliancesListView.Items.FirstOrDefault(a => a.Alliance.Id == alliance.Id);
            if (item != null)
            {
                item.UpdateValues(alliance);
            }
        }

        private void OnAllianceApplicationsUpdated(Alliance alliance, Player applicant)
        {
            // Only the local player's own application changes the row's Apply button, and only if
            // that alliance is on the current page.
            if (Player.Me == applicant && _currentlyInView.Contains(alliance))
            {
                // Rebuilds every row of the page rather than only the affected one.
                AlliancesListView.Initialize(_currentlyInView);
            }
        }

        #endregion
    }
}
