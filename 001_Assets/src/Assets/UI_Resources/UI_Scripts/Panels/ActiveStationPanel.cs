/*
 * Holds the station panel's Inspector-assigned references: the icon, labels, upgrade button with
 * its disabled image, and an input content type setting. The class has no behaviour of its own.
 */
using Assets.Code.Components.Interface;
using Prosper.Entities.Alliances;
using Prosper.Localization;
using Starborne.Client.Handlers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class ActiveStationPanel : ViewElement
    {
        [Header("UI Elements")]
        public Image CapitalStationIcon;
        public TextMeshProUGUI StationNameLabel;
        public TextMeshProUGUI StationExtraInfoLabel;
        public Button UpgradeButton;
        public Image DisabedUpgradeButton;

        [Header("Settings")]
        public TMP_InputField.ContentType StationNameContentType;
    }
}
