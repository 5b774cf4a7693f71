/*
 * Drives one building-type node in the station planner. Setup stores the type and the detail
 * popup, and it must run before Display, which reads Type.Id. Display binds the node to a
 * station's building handler, keeps a snapshot of the building, works out a BuildingStatus and
 * styles the images, labels and progress bar to match. Update then uses the construction request
 * captured by Display to show live progress. Pointer events show a tooltip, open the detail popup
 * or toggle pooled marking and error overlays, and the debug buttons send level-change commands
 * over the network.
 */
using System;
using System.Linq;
using System.Text;
using Assets.Code.Components.Interface;
using Assets.Code.Components.Interface.ScriptableObjects;
using Assets.Code.Components.Object_Pools;
using Assets.UI_Resources.UI_Scripts;
using Assets.UI_Resources.UI_Scripts.Panels.ToolTip;
using Prosper.ClientObjects.Requests;
using Prosper.Entities.Stations;
using Prosper.GamePieces.Structures.Buildings;
using Prosper.UI.Builder;
using DravaRix;
using Starborne.GameRules.Structures;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Sirenix.OdinInspector;

// ReSharper disable once CheckNamespace
public class PlannerBuildingNode : PlannerNodeBase, IBuildingModule, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    /// <summary>
    /// BranchColors is indexed by (int)Type.Role, so it needs one entry for every role value that
    /// is used.
    /// </summary>
    [Separator("Settings")]
    public ColorSwatch LockedColor;
    public ColorSwatch AvailableColor;
    public ColorSwatch BuiltColor;
    public ColorSwatch DisabledColor;
    public ColorSwatch[] BranchColors;

    public Button Button;
    public GameObject LevelProgress;
    public Image LevelProgressFill;
    public TextMeshProUGUI[] LevelLabels;
    public TextMeshProUGUI MaxLevelLabel;
    public Image BorderImage;
    public Image SlotImage;
    public Image AdministratorImage;
	
    public bool UseMarking;
    public AViewElement MarkingObject_Prefab;
    public AViewElement ErrorObject_Prefab;
    [SerializeField]
    public UnityEvent OnEnter;
    [SerializeField]
    public UnityEvent OnClick;

    private BuildingDetailPopup _detailPopup;
    /// <summary>
    /// This is the snapshot taken in Display. The Building property instead looks the building up
    /// again on each access.
    /// </summary>
    private Building _building;
    private ConstructionRequest _constructionRequest;
    
    [HideInEditorMode]
    public BuildingStatus Status;

    /// <summary>
    /// Overlays are pulled from the pool on first need and then reused. The bool fields keep the
    /// last value assigned to them.
    /// </summary>
    private PlannerNodeMarkingObject _markingObject;
    private bool _marked;
    private PlannerNodeMarkingObject _errorObject;
    private bool _error;

    public BuildingDefinition Type { get; private set; }
    public IBuildingHandler Handler { get; private set; }
    public Building Building
    {
        // This needs Handler, so it can only be used once Display has bound a station.
        get { return Handler.GetBuilding(Type.Id); }
    }
    public ConstructionRequest ConstructionRequest
    {
        get { return _constructionRequest; }
    }

    /// <summary>
    /// Progress is refreshed only while the node is Wip. A Progress of 0.42 becomes "42" (passed
    /// through Monospace) plus " %", and the fill is set to 0.42.
    /// </summary>
    public override void Update()
    {
        base.Update();

        if (_building != null && Status == BuildingStatus.Wip)
        {
            string progressString = UI_Manager.Monospace((_constructionRequest.Progress * 100f).ToString("##0"), 2.5f) + " %";
            foreach (var label in LevelLabels)
                label.text = progressString;
            LevelProgressFill.fillAmount = _constructionRequest.Progress;
        }
    }

    public void Setup(BuildingDefinition type, BuildingDetailPopup detailPopup)
    {
        // Each Setup call replaces the requirement lines with a new empty list.
        RequirementLines = new System.Collections.Generic.List<PlannerRequirementLine>();
        _detailPopup = detailPopup;
        Type = type;
    }

    public void Display(Station station)
    {
        Handler = station.BuildingHandler;
        _building = Handler.GetBuilding(Type.Id);
        Station = station;

        // Each image first gets the generic sprite, then building artwork is requested for it:
        // false for the structure image, true for the template image.
        StructureImage.sprite = SingletonSerializedMonoBehaviour<UIImageHandler>.Instance.GenericSprite;
        SingletonSerializedMonoBehaviour<UIImageHandler>.Instance.GetBuildingArtwork(Building.TypeId, false, StructureImage);
        TemplateImage.sprite = SingletonSerializedMonoBehaviour<UIImageHandler>.Instance.GenericSprite;
        SingletonSerializedMonoBehaviour<UIImageHandler>.Instance.GetBuildingArtwork(Building.TypeId, true, TemplateImage);

        bool hasQueueSlot = !Handler.IsConstructionQueueFull();
        bool affordExisting = station.CanHandle(Type.Id);
        bool builtExisting = _building.Level > 0;
        bool wip = Handler.IsConstructing(Building.TypeId);
        bool operational = Handler.IsOperational(Building.TypeId);
        // A new Building made from the current one and raised one level supplies the cost of the
        // next upgrade.
        var building = new Building(Building);
        building.Level += 1;
        bool affordUpgrade = station.Affords(building.GetCost());

        // The order decides ties. Any wip case becomes Wip. A built building that is not
        // operational becomes Error. An unbuilt one the station cannot handle falls through to
        // Locked.
        if (affordExisting && !builtExisting && !wip)
            Status = BuildingStatus.Available;
        else if (builtExisting && operational && !wip)
            Status = BuildingStatus.Built;
        else if (builtExisting && !operational && !wip)
            Status = BuildingStatus.Error;
        else if (wip)
        {
            Status = BuildingStatus.Wip;
            // Update reads progress from this request.
            _constructionRequest = Handler.GetConstructionRequest(Type.Id);
        }
        else
            Status = BuildingStatus.Locked;

        {
          UpdateAdminIcon(station);
        }

        // Available shows only the template, with the structure hidden. Locked does the same but
        // adds the disabled and locked icons. Wip and Built show the structure. Error tints both
        // images with DisabledColor and raises the error overlay.
        switch (Status)
        {
            case BuildingStatus.Available:
                TemplateImage.color = AvailableColor.Color;
                StructureImage.color = BuiltColor.Color;
                StructureImage.enabled = false;
                StatusDisabledImage.enabled = false;
                StatusLockedImage.enabled = false;
                Error = false;
                break;

            case BuildingStatus.Locked:
                TemplateImage.color = LockedColor.Color;
                StructureImage.color = BuiltColor.Color;
                StructureImage.enabled = false;
                StatusDisabledImage.enabled = true;
                StatusLockedImage.enabled = true;
                Error = false;
                break;

            case BuildingStatus.Wip:
                TemplateImage.color = AvailableColor.Color;
                StructureImage.color = BuiltColor.Color;
                StructureImage.enabled = true;
                StatusDisabledImage.enabled = false;
                StatusLockedImage.enabled = false;
                Error = false;
                break;

            case BuildingStatus.Built:
                TemplateImage.color = AvailableColor.Color;
                StructureImage.color = BuiltColor.Color;
                StructureImage.enabled = true;
                StatusDisabledImage.enabled = false;
                StatusLockedImage.enabled = false;
                Error = false;
                break;

            case BuildingStatus.Error:
                TemplateImage.color = DisabledColor.Color;
                StructureImage.color = DisabledColor.Color;
                StructureImage.enabled = true;
                StatusDisabledImage.enabled = false;
                StatusLockedImage.enabled = false;
                Error = true;
                break;

            default:
                // Only an enum value outside the five states can reach this branch.
                throw new ArgumentOutOfRangeException();
        }

        SlotImage.enabled = _building.SlotReservation > 0;
        LevelProgress.SetActive(Status == BuildingStatus.Wip);

        // Produces a label such as "3 / 10". The max label is hidden during Wip because Update
        // overwrites LevelLabels with the percentage.
        string lvlString = $"{_building.Level} / {_building.MaxLevel}";
        MaxLevelLabel.text = lvlString;
        MaxLevelLabel.gameObject.SetActive(Status != BuildingStatus.Wip);
        BorderImage.color = BranchColors[(int)Type.Role].Color;
        foreach (var label in LevelLabels)
            label.text = lvlString;

        // The upgrade-ready icons need four things: the station can handle the type, the building
        // is below max level, the next level is affordable and the queue has room.
        foreach (var image in StatusReadyForUpgradeImages)
            image.enabled = affordExisting && !Building.IsMaxLevel && affordUpgrade && hasQueueSlot;

        foreach (var reqLine in RequirementLines)
            reqLine.UpdateLine(station);
    }

    /// <summary>
    /// Relies on the _building snapshot from Display. The icon is shown when a slot is reserved. It
    /// turns DISABLED when the building is not queued, is still at level 0 and the station has no
    /// building slots remaining.
    /// </summary>
    public void UpdateAdminIcon(Station station)
    {
      AdministratorImage.enabled = _building.SlotReservation > 0;
      AdministratorImage.GetComponent<UI_ColorSetterSingle>().ColorSetting = (station.BuildingHandler.ConstructionQueue.All(x => x.BuildingTypeId !=  _building.TypeId) && _building.Level == 0 && station.BuildingSlotsRemaining <= 0) ? UI_ColorSetterSingle.ColorSettings.DISABLED : UI_ColorSetterSingle.ColorSettings.DEFAULT;
    }

    /// <summary>
    /// Unlike Display, this counts queued constructions of the next level's type and adds one level
    /// per entry. Level 2 with two queued entries is priced at level 5 (2+1+2), and maxLevel is
    /// true only while that level is at most MaxLevel.
    /// </summary>
    public void UpdateStatusReadyForUpgradeImages(Station station)
    {
      var affordExisting = station.CanHandle(Type.Id);
      Building nextLevelBuilding = new Building(Building);
      nextLevelBuilding.Level += 1;
      var constructionsRequested = station.BuildingHandler.ConstructionQueue.Count(x => x.BuildingDefinition == nextLevelBuilding.Type);
      for (int i = 0; i < constructionsRequested; i++)
        nextLevelBuilding.Level += 1;
      var maxLevel = nextLevelBuilding.Level <= nextLevelBuilding.MaxLevel;
      bool affordUpgrade = station.Affords(nextLevelBuilding.GetCost());
      // Handler is taken from the station only when it has not been set yet.
      if (Handler == null)
        Handler = station.BuildingHandler;
      bool hasQueueSlot = !Handler.IsConstructionQueueFull();

      foreach (var image in StatusReadyForUpgradeImages)
        image.enabled = affordExisting && !Building.IsMaxLevel && affordUpgrade && hasQueueSlot && maxLevel;
    }

    public void OnClicked()
    {
        // The popup is the one given to Setup. It is filled with this node before it is opened.
        _detailPopup.Setup(this);
        _detailPopup.OnToggle(true);
    }

    public void OnRightClicked()
    {
        // A right click flips the marking. The overlay appears only when UseMarking is set.
        Marking = !Marking;
    }
    
    public void OnDebugUpgradeClicked()
    {
        Debug.Log($"Upgrading {Type.Name}");
        // Sends the command text "setbuildinglevel <station> <type> <level+1>", using the level
        // read at click time. The node's own state is left as it is.
        Prosper.NetworkRelay.SendOperation(Prosper.OperationCode.ToggleDebugMode, new Starborne.Commons.Networking.ParameterPair(Starborne.Commons.Networking.ParameterCode.String, $"setbuildinglevel {Handler.Station.Id} {Type.Id} {Building.Level + 1}"));
    }
    public void OnDebugDowngradeClicked()
    {
        Debug.Log($"Downgrading {Type.Name}");
        // Same as the upgrade command, but with the level lowered by one.
        Prosper.NetworkRelay.SendOperation(Prosper.OperationCode.ToggleDebugMode, new Starborne.Commons.Networking.ParameterPair(Starborne.Commons.Networking.ParameterCode.String, $"setbuildinglevel {Handler.Station.Id} {Type.Id} {Building.Level - 1}"));
    }

    public bool Marking
    {
        get { return _marked; }
        // The flag is stored even when UseMarking is off, but no overlay is shown in that case.
        set
        {
            _marked = value;

            if (!UseMarking)
                return;

            if (_marked)
            {
                if (!_markingObject)
                {
                    // The overlay is parented under Button without keeping world position. It is
                    // made the last sibling so that it draws above the node.
                    _markingObject = (PlannerNodeMarkingObject)SingletonMonoBehaviour<ViewElementPool>.Instance.Pull(MarkingObject_Prefab, false);
                    _markingObject.transform.SetParent(Button.transform, false);
                    _markingObject.transform.SetAsLastSibling();
                }
                _markingObject.OnToggle(true);
            }
            else if (_markingObject)
                _markingObject.OnToggle(false);
        }
    }

    public bool Error
    {
        get { return _error; }
        // This works like Marking, but it is not gated by UseMarking. Display sets it from the
        // status.
        set
        {
            _error = value;

            if (_error)
            {
                if (!_errorObject)
                {
                    _errorObject = (PlannerNodeMarkingObject)SingletonMonoBehaviour<ViewElementPool>.Instance.Pull(ErrorObject_Prefab, false);
                    _errorObject.transform.SetParent(Button.transform, false);
                    _errorObject.transform.SetAsLastSibling();
                }
                _errorObject.OnToggle(true);
            }
            else if (_errorObject)
                _errorObject.OnToggle(false);
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
      StringBuilder sb = new StringBuilder();
      // Looks up the building again by the snapshot's type id so the tooltip shows the handler's
      // current data.
      Building hoveredBuilding = Handler.GetBuilding(_building.TypeId);
      TooltipHelper.ToTooltip(hoveredBuilding, sb, Station);
      SingletonSerializedMonoBehaviour<UI_Manager>.Instance.ShowHoverTooltip(sb.ToString(), null, HoverTooltipWidget.Anchoring.Auto, 250f, null);

      // Listeners on OnEnter run after the tooltip has been requested.
      OnEnter.Invoke();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
      SingletonSerializedMonoBehaviour<UI_Manager>.Instance.HideHoverTooltip();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
      OnClick.Invoke();
    }

    public enum BuildingStatus
    {
        /// <summary>
        /// Locked is the value Display falls back to when no other state matches.
        /// </summary>
        Locked = 0,
        Available = 1,
        Wip = 2,
        Built = 3,
        Error = 4,
    }
}
