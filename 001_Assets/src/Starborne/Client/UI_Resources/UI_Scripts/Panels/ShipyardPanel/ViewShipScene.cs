/*
 * Shows one ship model at a time in the shipyard preview scene. SelectShip first hides all nine
 * ship objects through ResetShips, and then activates the object that matches the unit type. Every
 * ship field must be assigned in the inspector, because both methods call SetActive on each field
 * they use without checking for null.
 */
using Prosper;
using UnityEngine;

namespace Starborne.Client.UI_Resources.UI_Scripts.Panels.ShipyardPanel {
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
            // Hiding every model first stops the previous ship from staying visible next to the
            // new one.
            ResetShips();
            switch (type) {
                case UnitType.LightAssault:
                    LightAssault.SetActive(true);
                    break;
                case UnitType.LightDefense:
                    LightDefense.SetActive(true);
                    break;
                case UnitType.HeavyAssault:
                    HeavyAssault.SetActive(true);
                    break;
                case UnitType.HeavyDefense:
                    HeavyDefense.SetActive(true);
                    break;
                case UnitType.Dreadnought:
                    Dreadnought.SetActive(true);
                    break;
                case UnitType.Carrier:
                    Carrier.SetActive(true);
                    break;
                case UnitType.Bomber:
                    Bomber.SetActive(true);
                    break;
                case UnitType.Industrial:
                    Industrial.SetActive(true);
                    break;
                case UnitType.Scout:
                    Scout.SetActive(true);
                    break;
                default:
                    // A unit type without a case leaves every model hidden.
                    break;
            }
        }

        /// <summary>
        /// Deactivates all nine ship objects, so none is visible until SelectShip activates one.
        /// </summary>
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
