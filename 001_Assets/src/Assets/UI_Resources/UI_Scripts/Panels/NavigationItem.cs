/*
 * Holds a display name and a lookup key for one navigation entry. Setup stores both and copies the
 * name into the label, while callers can read the key but not change it.
 */
using Assets.Code.Components.Interface;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class NavigationItem : ViewElementFade
    {
        [FormerlySerializedAs("NavigationName")]
        public TextMeshProUGUI NavigationNameLabel;

        protected string NavigationName;

        public string NavigationKey { get; private set; }

        public void Setup(string navigationName, string navigationKey)
        {
            NavigationName = navigationName;
            NavigationKey = navigationKey;

            NavigationNameLabel.text = NavigationName;
        }
    }
}
