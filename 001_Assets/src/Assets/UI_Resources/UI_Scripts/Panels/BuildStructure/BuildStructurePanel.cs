/*
 * Drives a Unity panel for building structures and holds inspector references to its structure
 * list, detail text, cost labels and action buttons. Init runs the inherited setup and then titles
 * the panel's header. The list helpers destroy and instantiate item prefabs under one container.
 * ShowConstructStationButtons switches between the single operate button and a pair of
 * station-building buttons.
 */
using Assets.Code.Components.Interface;
using Prosper;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts.Panels.BuildStructure
{
    /// <summary>
    /// When this script is added to a GameObject, Unity also adds a PanelHeader component to it, so
    /// the header exists alongside the panel.
    /// </summary>
    [RequireComponent(typeof(PanelHeader))]
    public class BuildStructurePanel : ViewElementFade
    {

        #region Structure list
        [Header("Structure List")]
        public GameObject LeftPanel;
        public GameObject StructureListItemPrefab;
        public RectTransform StructureListContainer;
        public ToggleGroupCustom StructureToggleGroup;
        #endregion

        #region Center
        [Header("Center")]
        public Image StructureImage;
        public TextMeshProUGUI StructureName;
        public TextMeshProUGUI StructureFlavor;
        #endregion

        #region Actions Top
        [Header("Status")]
        public GameObject StatusHeaderPanel;
        #endregion

        #region Description
        [Header("Description")]
        public TextMeshProUGUI StructureDescriptionLabel;
        public TextMeshProUGUI StructureLevelLabel;
        #endregion

        #region Additional Costs
        [Header("Additional Costs")]
        public TextMeshProUGUI RequiredCargoLabel;
        public TextMeshProUGUI RequiredCargoValue;
        public TextMeshProUGUI ExpansionPointsLabel;
        public TextMeshProUGUI ExpansionPointsValue;
        public TextMeshProUGUI MaterialsLabel;
        public TextMeshProUGUI MaterialsValues;
        #endregion

        #region Actions Bottom
        [Header("Actions")]
        public TextMeshProUGUI OperateCostLabel;
        public TextMeshProUGUI DowngradeCostLabel;
        public TextMeshProUGUI OperateCostValue;
        public TextMeshProUGUI DowngradeCostValue;
        public GameObject ActionsTop;
        public GameObject ActionsBottom;
        public Button OperateButton;
        public Button BuildStationStaysButton;
        public Button BuildStatioReturnsButton;

        public TextMeshProUGUI OperateButtonText;
        public Image UpgradeArrow;
        public TextMeshProUGUI UpgradeTolevelLabel;
        public Button DowngradeButton;
        public TextMeshProUGUI DowngradeButtonText;
        public TextMeshProUGUI DowngradeTolevelLabel;
        #endregion

        #region Cost
        [Header("Resources")]
        public DynamicResource OperateResources;
        public DynamicResource DowngradeResources;
        #endregion

        public override void Init(AViewElement parent = null)
        {
            // The inherited initialisation runs before the header title is set.
            base.Init(parent);

            PanelHeader.SetupHeader("Build Structure");
        }

        public void ToggleStructureList(bool show)
        {
            LeftPanel.SetActive(show);
        }

        public void ClearStructureList()
        {
            foreach (Transform child in StructureListContainer)
            {
                // Destroy is deferred to the end of the frame, so removing children while
                // iterating the container is allowed. The old items still count as children until
                // then, even if new ones are added in the same frame.
                Destroy(child.gameObject);
            }
        }

        public StructureListItem CreateStructureListItem()
        {
            GameObject newStructureItem = Instantiate(StructureListItemPrefab);
            // Passing false keeps the prefab's local position and scale relative to the container
            // instead of preserving its world placement.
            newStructureItem.transform.SetParent(StructureListContainer, false);
            // GetComponent returns null if the prefab has no StructureListItem.
            return newStructureItem.GetComponent<StructureListItem>();
        }

        public void ShowConstructStationButtons(bool show)
        {
            // The modes are exclusive: true hides the operate button and shows both station
            // buttons, and false does the reverse.
            OperateButton.gameObject.SetActive(!show);
            BuildStationStaysButton.gameObject.SetActive(show);
            BuildStatioReturnsButton.gameObject.SetActive(show);
        }

    }

}
