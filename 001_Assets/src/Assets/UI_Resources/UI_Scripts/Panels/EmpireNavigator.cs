#if !FREE
using Assets.Code.Components.Interface;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class EmpireNavigator : ViewElement
    {
        #region Unity Editor Properties

        [Header("UI Elements")]
        public Button NavigateLeft;

        public Button NavigateRight;

        public NavigatorStationElement NavigatorStationElement;

        public GameObject EmpireStationsContainer;
        #endregion
    }
}
#endif
