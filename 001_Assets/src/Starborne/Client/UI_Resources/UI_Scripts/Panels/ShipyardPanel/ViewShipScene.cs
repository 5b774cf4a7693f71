using Prosper;
using UnityEngine;

namespace Starborne.Client.UI_Resources.UI_Scripts.Panels.ShipyardPanel {
    /// <summary>
    /// Shows one ship model at a time for preview.
    /// </summary>
    public class ViewShipScene : SingletonMonoBehaviour<ViewShipScene> {
        [Header("General")]
        public Animator ShipAnimator;
        public Camera Camera;
        public AssetBundleObject AssetObject;

        [Header("Ships")]
        public GameObject LightAssault;
        public GameObject LightDefense;
        public GameObject HeavyAssault;
        public GameObject HeavyDefense;
        public GameObject Dreadnought;
        public GameObject Carrier;
        public GameObject Bomber;
        public GameObject Industrial;
        public GameObject Scout;

        public void SelectShip(UnitType type) {
            // Every model is hidden first, so an unknown type leaves all of them hidden.
            ResetShips();
            switch (type) {
                case UnitType.LIGHT_ASSAULT:
                    LightAssault.SetActive(true);
                    break;
                case UnitType.LIGHT_DEFENSE:
                    LightDefense.SetActive(true);
                    break;
                case UnitType.HEAVY_ASSAULT:
                    HeavyAssault.SetActive(true);
                    break;
                case UnitType.HEAVY_DEFENSE:
                    HeavyDefense.SetActive(true);
                    break;
                case UnitType.DREADNOUGHT:
                    Dreadnought.SetActive(true);
                    break;
                case UnitType.CARRIER:
                    Carrier.SetActive(true);
                    break;
                case UnitType.BOMBER:
                    Bomber.SetActive(true);
                    break;
                case UnitType.INDUSTRIAL:
                    Industrial.SetActive(true);
                    break;
                case UnitType.SCOUT:
                    Scout.SetActive(true);
                    break;
                default:
                    break;
            }
        }

        void ResetShips() {
            LightAssault.SetActive(false);
            LightDefense.SetActive(false);
            HeavyAssault.SetActive(false);
            HeavyDefense.SetActive(false);
            Dreadnought.SetActive(false);
            Carrier.SetActive(false);
            Bomber.SetActive(false);
            Industrial.SetActive(false);
            Scout.SetActive(false);
        }
    }
}
