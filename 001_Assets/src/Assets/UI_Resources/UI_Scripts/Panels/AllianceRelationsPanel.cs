/*
 * Shows two lists for one alliance, each with a search box filter by name. One list holds the
 * alliances it has relations with, sorted by name. The other holds the alliances the handler
 * returns for DeclaredRelations with respect to it. Setup records the alliance id and fills both
 * lists from the alliance handler. Relation-change events rebuild whichever list the event
 * concerns, and color-change events refresh only the matching rows. OnEnable subscribes to those
 * handler events, so the lists stay current only while the panel is enabled.
 */
using Assets.UI_Resources.UI_Scripts.Panels.SubPanels;
using Starborne.Client.Handlers;
using Prosper;
using Prosper.Entities.Alliances;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class AllianceRelationsPanel : AAllianceSubPanel
    {
        #region Fields

        /// <summary>
        /// Setup clears this, so each newly shown alliance starts with no search text.
        /// </summary>
        public TMP_InputField SearchField;

        /// <summary>
        /// Full, unfiltered lists; every search filters from these, so a new search never narrows
        /// an earlier filtered result.
        /// </summary>
        private List<Prosper.Entities.Alliances.Alliance> _rivals = new List<Prosper.Entities.Alliances.Alliance>(), 
                                                          _declaredRivals = new List<Prosper.Entities.Alliances.Alliance>();

        /// <summary>
        /// Current filtered views of the two lists; after Setup or a relation change they point at
        /// the full lists themselves.
        /// </summary>
        private IEnumerable<Prosper.Entities.Alliances.Alliance> _filteredRivals, _filteredDeclaredRivals;

        public RelationsListView AlliancesListView;

        public RivalsListView RivalsListView;

        /// <summary>
        /// Id of the alliance being shown; incoming relation events are matched against it.
        /// </summary>
        private int _allianceId;

        #endregion

        #region Public and protected methods.

        public override void OnEnable()
        {
            base.OnEnable();
            // These are static handler events; OnDisable removes the same two handlers, so a
            // hidden panel stops rebuilding its lists.
            AllianceHandler.AllianceRelationChanged += OnRelationsChanged;
            AllianceHandler.AllianceColorChanged += OnAllianceColorChanged;
        }

        public override void OnDisable()
        {
            AllianceHandler.AllianceRelationChanged -= OnRelationsChanged;
            AllianceHandler.AllianceColorChanged -= OnAllianceColorChanged;
        }

        /// <summary>
        /// Without an id, the panel shows the local player's own alliance.
        /// </summary>
        public override void Setup()
        {
            var meAlliance = Prosper.Player.Me.Alliance();
            Setup(meAlliance.Id);
        }

        public override void Setup(int allianceId)
        {
            _allianceId = allianceId;
            SearchField.text = string.Empty;
            var activeAlliance = AllianceHandler.Instance.Get(_allianceId);
           
            // Takes the key alliance of each relation entry and orders by name, so entries for
            // Zeta and Alpha list as Alpha, Zeta.
            _filteredRivals = _rivals = activeAlliance.AllianceRelations.Select(r => r.Key).OrderBy(a => a.Name).ToList();
            AlliancesListView.Initialize(_rivals);

            // The second list comes from the handler by relation type DeclaredRelations with
            // respect to the active alliance, and keeps the handler's order.
            _filteredDeclaredRivals = _declaredRivals = AllianceHandler.Instance.GetAlliancesByRelationTo(activeAlliance, AllianceRelationType.DeclaredRelations).ToList();
            RivalsListView.Initialize(_declaredRivals);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Filters by a case-insensitive substring match on the name, so "sTaR" matches
        /// "Northstar". An empty list is left untouched. The Where query is deferred, so it is
        /// evaluated when the list view enumerates it.
        /// </summary>
        public void OnSearchFieldValueChanged(string value)
        {
            if (_rivals.Count > 0)
            {
                if (value.Length == 0)
                    _filteredRivals = _rivals;

                _filteredRivals = _rivals.Where(a => a.Name.ToLower().Contains(value.ToLower()));
                AlliancesListView.Initialize(_filteredRivals);
            }
            if (_declaredRivals.Count > 0)
            {
                if (value.Length == 0)
                    _filteredDeclaredRivals = _declaredRivals;

                _filteredDeclaredRivals = _declaredRivals.Where(a => a.Name.ToLower().Contains(value.ToLower()));
                RivalsListView.Initialize(_filteredDeclaredRivals);
            }
        }

        /// <summary>
        /// If the first argument is the shown alliance, its own relation list is rebuilt;
        /// otherwise, if the second argument is, the DeclaredRelations list is recomputed. Either
        /// rebuild shows the full list even when search text is still present.
        /// </summary>
        private void OnRelationsChanged(Prosper.Entities.Alliances.Alliance alliance, Prosper.Entities.Alliances.Alliance otherAlliance)
        {
            if (alliance.Id == _allianceId)
            {
                _filteredRivals = _rivals = alliance.AllianceRelations.Select(r => r.Key).OrderBy(a => a.Name).ToList();
                AlliancesListView.Initialize(_rivals);
            }
            else if (otherAlliance.Id == _allianceId)
            {
                _filteredDeclaredRivals = _declaredRivals = AllianceHandler.Instance.GetAlliancesByRelationTo(otherAlliance, AllianceRelationType.DeclaredRelations).ToList();
                RivalsListView.Initialize(_declaredRivals);
            }
        }

        /// <summary>
        /// Forwarded to both lists; each updates only a row whose alliance id matches.
        /// </summary>
        private void OnAllianceColorChanged(Prosper.Entities.Alliances.Alliance alliance)
        {
            AlliancesListView.UpdateAlliance(alliance);
            RivalsListView.UpdateAlliance(alliance);
        }

        #endregion
    }
}
