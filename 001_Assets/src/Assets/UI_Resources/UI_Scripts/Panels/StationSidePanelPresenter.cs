/*
 * Fills the station side panel. The first Setup asks the view to create the ship and building
 * queue objects and caches their presenters. Every later Setup, including one for another station,
 * reuses those two presenters and passes them the new station.
 */
using Prosper.Entities.Stations;
using UnityEngine;

namespace Assets.UI_Resources.UI_Scripts.Panels {
    public class StationSidePanelPresenter : MonoBehaviour {
        [Header("View")]
        [SerializeField]
        private StationSidePanel _view;

        private ShipQueuePresenter _shipQueuePresenter;
        private BuildingQueuePresenter _buildingQueuePresenter;

        public void Setup(Station station) {
            
            if (_shipQueuePresenter == null) {
                _shipQueuePresenter = _view.CreateShipQueue().GetComponent<ShipQueuePresenter>();
            }
            _shipQueuePresenter.Setup(station);

            if (_buildingQueuePresenter == null) {
                _buildingQueuePresenter = _view.CreateBuildingQueue().GetComponent<BuildingQueuePresenter>();
            }
            _buildingQueuePresenter.Setup(station);

        }
    }
}
