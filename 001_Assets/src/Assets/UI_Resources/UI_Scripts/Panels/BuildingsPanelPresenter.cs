/*
 * Fills a BuildingsPanel with one BuildingItemPresenter per building of a station and keeps those
 * rows current. Setup clears the container, starts a new item list, and creates rows in order.
 * While enabled, the presenter listens to StationBuildingsUpdated. When that event names the
 * station it was set up with, it refreshes each row in place rather than rebuilding the list.
 */
using System.Linq;
using System.Collections.Generic;
using Starborne.Client.Handlers;
using UnityEngine;
using Starborne.Commons.Events;
using TMPro;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class BuildingsPanelPresenter : MonoBehaviour
    {
        private BuildingsPanel _view;
        private Prosper.Entities.Stations.Station _station;
        private List<BuildingItemPresenter> _buildingItems;

        public BuildingsPanel View
        {
            get { return _view ?? (_view = GetComponent<BuildingsPanel>()); }
        }
        
        private void OnEnable()
        {
            StationHandler.StationBuildingsUpdated += BuildingHandler_BuildingsChanged;
            _buildingItems = new List<BuildingItemPresenter>();
        }

        private void OnDisable()
        {
            // This empties the list of presenters but leaves the row objects in the container; the
            // next Setup clears them.
            _buildingItems.Clear();
            StationHandler.StationBuildingsUpdated -= BuildingHandler_BuildingsChanged;
        }

        private void BuildingHandler_BuildingsChanged(Prosper.Entities.Stations.Station station)
        {
            // Reference comparison: updates for any other station object are ignored.
            if (station == _station)
                refresh();
        }

        public void Setup(Prosper.Entities.Stations.Station station)
        {
            View.ClearContainer();
            _buildingItems = new List<BuildingItemPresenter>();

            _station = station;

            // Building entries are sorted by their dictionary value, highest first, and this
            // decides the row order.
            var buildings = station.BuildingHandler.Buildings.OrderByDescending(k=>k.Value);

            foreach (var id in buildings)
            {
                var building = station.BuildingHandler.GetBuilding(id.Key);
                var buildable = station.BuildingHandler.CanBuild(building.TypeId);
                
                // Buildings that are not yet built and cannot be built get no row. Locked
                // buildings that already exist do get a row, with their lock icon shown.
                if (building.Level == 0 && !buildable)
                    continue;

                var obj = View.CreateBuildingItem();
                var bi = obj.GetComponent<BuildingItemPresenter>();
                bi.Setup(_station, building);
                _buildingItems.Add(bi);
            }
        }

        private void refresh()
        {
            foreach (var item in _buildingItems)
                item.Refresh();
        }
    }
}
