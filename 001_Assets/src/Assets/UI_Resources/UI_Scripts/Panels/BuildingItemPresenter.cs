/*
 * Shows one station building as a list row and offers construction actions for it through a
 * context menu. Setup stores the station and building, then fills the icon, name, level badge and
 * lock icon. Refresh fetches the building again by type id from the stored station and reruns
 * Setup, so Setup must have run first. Items lists the actions that fit the current level, and
 * OnItemSelect turns the chosen label into a StartConstruction call.
 */
using Prosper;
using Starborne.Client.Handlers;
using UnityEngine;
using UnityEngine.UI;
using Starborne.Client;
using Starborne.Commons.Events;
using TMPro;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class BuildingItemPresenter : MonoBehaviour, IHazContextMenu
    {
        private BuildingItem _view;
        private Prosper.GamePieces.Structures.Buildings.Building _building;
        private Prosper.Entities.Stations.Station _supplier;

        public BuildingItem View
        {
            get { return _view ?? (_view = GetComponent<BuildingItem>()); }
        }

        public void Setup(Prosper.Entities.Stations.Station supplier, Prosper.GamePieces.Structures.Buildings.Building b)
        {
            _building = b;
            _supplier = supplier;

            // The generic sprite stays visible until the artwork callback replaces it, so the row
            // never shows the previous building's icon.
            View.BuildingIcon.sprite = UIImageHandler.Instance.GenericSprite;

            UIImageHandler.Instance.GetBuildingArtwork(b.TypeId, b.Level == 0, sprite =>
            {
                View.BuildingIcon.sprite = sprite;
            });

            View.BuildingName.text = b.Type.Name;

            // The badge is hidden at level 0, and its text is only rewritten for levels above 0,
            // so a hidden badge keeps its old text.
            View.BuildingLevel.gameObject.SetActive(b.Level > 0);

            var unlocked = supplier.BuildingHandler.CanBuild(b.TypeId);
            View.LockedIcon.gameObject.SetActive(!unlocked);

            if (b.Level > 0)
            {
                var level = b.Level;
                // Levels below 10 get a leading zero, so level 7 shows "L-07" and level 12 shows
                // "L-12".
                View.BuildingLevel.text = "L-" + (level >= 10 ? level.ToString() : "0" + level);
            }
        }

        public void Refresh()
        {
            var building = _supplier.BuildingHandler.GetBuilding(_building.TypeId);
            Setup(_supplier, building);
        }

        public System.Collections.Generic.IEnumerable<string> Items
        {
            get
            {
                // A building at level 0 offers only "Construct"; any higher level offers "Upgrade"
                // and "Downgrade".
                if (_building.Level > 0)
                {
                    yield return "Upgrade";
                    yield return "Downgrade";
                }
                else
                    yield return "Construct";
            }
        }

        public void OnItemSelect(string item)
        {
            // "Construct" takes the same path as "Upgrade" and sends ConstructionType.Upgrade. Any
            // label that matches none of the three is ignored.
            if (item.Equals("Upgrade") || item.Equals("Construct"))
                Upgrade();
            else if (item.Equals("Downgrade"))
                Downgrade();
        }

        public void Upgrade()
        {
            StationHandler.Instance.StartConstruction(_supplier, _building.TypeId, ConstructionType.Upgrade);
        }

        public void Downgrade()
        {
            StationHandler.Instance.StartConstruction(_supplier, _building.TypeId, ConstructionType.Downgrade);
        }
    }
}
