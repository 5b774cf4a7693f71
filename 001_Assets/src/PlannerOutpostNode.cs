/*
 * Shows one outpost slot of a station planner, identified by an outpost definition and a number.
 * Setup binds the definition, the number and the detail popup. Display then works out the slot's
 * status from the station, recolours the node, reloads its images, and updates its requirement
 * lines and ready-for-upgrade markers. The status and the found outpost are kept for clicks, which
 * open the detail popup, and for hover, which builds a tooltip with name, status, next-level cost
 * and recipe. Marking and Error pull an overlay from a shared pool on first use and toggle it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Assets.Code.Components.Interface;
using Assets.Code.Components.Interface.ScriptableObjects;
using Assets.Code.Components.Object_Pools;
using Assets.UI_Resources.UI_Scripts;
using Prosper;
using Prosper.Attributes;
using Prosper.Entities.Outposts;
using Prosper.Entities.Stations;
using Prosper.Localization;
using DravaRix;
using Starborne.Client.Handlers;
using Starborne.GameRules.Structures;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Attrib = Prosper.Attrib;

public class PlannerOutpostNode : PlannerNodeBase, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    public enum BuildingStatus
    {
        Locked,
        Available,
        Wip,
        Built,
        Error
    }

    #region Properties

    public OutpostDefinition Type { get; private set; }
    /// <summary>
    /// Matched against Outpost.SubIndex to find the built outpost for this slot.
    /// </summary>
    public int Number { get; private set; }

    #endregion

    [Separator("Settings")]
    public ColorSwatch LockedColor;
    public ColorSwatch AvailableColor;
    public ColorSwatch BuiltColor;
    public ColorSwatch DisabledColor;
    public ColorSwatch[] BranchColors;

    [Separator("References")]
    public RectTransform Root;
    public Image BorderImage;

    public bool UseMarking;
    public AViewElement MarkingObject_Prefab;
    public AViewElement ErrorObject_Prefab;

    private BuildingDetailPopup _detailPopup;

    /// <summary>
    /// Set in Display from MaxOutpostsCount; when it is above 1, the tooltip adds a slot number.
    /// </summary>
    private int _maxTotal;

    private BuildingStatus _status;
    private PlannerNodeMarkingObject _markingObject;

    private bool _marked;
    private PlannerNodeMarkingObject _errorObject;
    private bool _error;
    private Outpost _outpost;

    public void Setup(OutpostDefinition type, int number, BuildingDetailPopup detailPopup)
    {
        // A fresh list drops any requirement lines left from an earlier Setup.
        RequirementLines = new List<PlannerRequirementLine>();
        Type = type;
        Number = number;
        _detailPopup = detailPopup;
    }

    public void Display(Station station)
    {
        Station = station;

        var existingOutposts = Station.Outposts.ToList();
        _maxTotal = MaxOutpostsCount(Station, Type.Type);
        // The built outpost, if any, is the one with this type and a SubIndex equal to Number;
        // null means the slot is empty.
        _outpost = existingOutposts.FirstOrDefault(existing => existing.OPType == Type.Type && existing.SubIndex == Number);

        bool prerequisiteAvailable = station.CanHandle(Type.Type) && OutpostHandler.Instance.IndexHandler.IsSubIndexAvailable(station, Type.Type, Number);
        bool isBuilt = _outpost != null;
        bool isOperational = isBuilt && _outpost.IsOperational;

        // Stats are for the next level: level 1 when nothing is built, otherwise the current level
        // + 1. The cost is scaled by the station's cost multiplier before the affordability check.
        OutpostStats stats = new OutpostStats(Station, HexIndex.Unknown, Type.Type, _outpost == null ? 1 : _outpost.Level + 1);
        bool isAffordable = Station.Affords(stats.GetCost() * Station.Stats[Attrib.COST_MULTIPLIER]);

        //Status
        if (isBuilt && !isOperational)
        {
            // Order matters. A built but non-operational outpost becomes Error before Built is
            // considered, and Available is reached only when nothing is built.
            _status = BuildingStatus.Error;
        }
        else if (isBuilt)
        {
            _status = BuildingStatus.Built;
        }
        else if (prerequisiteAvailable)
        {
            _status = BuildingStatus.Available;
        }
        else
        {
            _status = BuildingStatus.Locked;
        }

        //Visuals
        switch (_status)
        {
            // Only Locked turns on the disabled and locked overlays; Error tints both the template
            // and the structure with the disabled colour.
            case BuildingStatus.Available:
                TemplateImage.color = AvailableColor.Color;
                StructureImage.color = BuiltColor.Color;
                StructureImage.enabled = false;
                StatusDisabledImage.enabled = false;
                StatusLockedImage.enabled = false;
                break;
            case BuildingStatus.Locked:
                TemplateImage.color = LockedColor.Color;
                StructureImage.color = BuiltColor.Color;
                StructureImage.enabled = false;
                StatusDisabledImage.enabled = true;
                StatusLockedImage.enabled = true;
                break;
            case BuildingStatus.Wip:
                TemplateImage.color = AvailableColor.Color;
                StructureImage.color = BuiltColor.Color;
                StructureImage.enabled = true;
                StatusDisabledImage.enabled = false;
                StatusLockedImage.enabled = false;
                break;
            case BuildingStatus.Built:
                TemplateImage.color = AvailableColor.Color;
                StructureImage.color = BuiltColor.Color;
                StructureImage.enabled = true;
                StatusDisabledImage.enabled = false;
                StatusLockedImage.enabled = false;
                break;
            case BuildingStatus.Error:
                TemplateImage.color = DisabledColor.Color;
                StructureImage.color = DisabledColor.Color;
                StructureImage.enabled = true;
                StatusDisabledImage.enabled = false;
                StatusLockedImage.enabled = false;
                break;
            default:
                throw new System.ArgumentOutOfRangeException();
        }

        //Icon image
        StructureImage.sprite = SingletonSerializedMonoBehaviour<UIImageHandler>.Instance.GenericSprite;
        // The generic sprite goes in first as a placeholder. The artwork call with false then
        // fills the structure image, and the call with true fills the template image.
        SingletonSerializedMonoBehaviour<UIImageHandler>.Instance.GetOutpostArtwork(Type.Type, false, StructureImage);
        TemplateImage.sprite = SingletonSerializedMonoBehaviour<UIImageHandler>.Instance.GenericSprite;
        SingletonSerializedMonoBehaviour<UIImageHandler>.Instance.GetOutpostArtwork(Type.Type, true, TemplateImage);

        // The border colour comes from the role of the first required building. RequiredBuildings
        // therefore needs at least one entry, and BranchColors needs an entry at that role's
        // index.
        var buildingDef = BuildingRules.GetDefinition(Type.RequiredBuildings[0].Id);
        BorderImage.color = BranchColors[(int)buildingDef.Role].Color;

        foreach (var requirementLine in RequirementLines)
        {
            // Lines are redrawn as smooth curves using the default precision.
            requirementLine.UpdateLine(Station, true);
        }

        foreach (var readyForUpgradeImage in StatusReadyForUpgradeImages)
        {
            // Upgrade markers show when the prerequisites hold and the next level is affordable,
            // whether or not the outpost is built yet.
            readyForUpgradeImage.enabled = prerequisiteAvailable && isAffordable;
        }
    }

    public void OnClicked()
    {
        // A built outpost opens its own details; otherwise the popup gets the type, 0 and the
        // current status.
        if (_outpost != null)
        {
            _detailPopup.Setup(_outpost, _status);
        }
        else
        {
            _detailPopup.Setup(Type.Type, 0, _status);
        }
        _detailPopup.OnToggle(true);
    }

    public void OnRightClicked()
    {
        Marking = !Marking;
    }

    #region Helper

    /// <summary>
    /// Counts are chosen by this node's outpost type: Refiner 2, Drilling 4 on a capital station
    /// and 3 elsewhere, and 1 for any other type.
    /// </summary>
    private int MaxOutpostsCount(Station station, OutpostType type)
    {
        switch (Type.Type)
        {
            case OutpostType.Refiner:
                return 2;
            case OutpostType.Drilling:
                return station.IsCapital ? 4 : 3;
            default:
                return 1;
        }
    }

    public bool Marking
    {
        get { return _marked; }
        set
        {
            // The flag is stored even when UseMarking is off; in that case only the overlay is
            // skipped.
            _marked = value;
            if (!UseMarking)
                return;

            if (_marked)
            {
                if (!_markingObject)
                {
                    // The overlay is pulled from the pool once and then reused. SetParent with
                    // false keeps its local layout under Root, and making it the last sibling
                    // draws it above the node.
                    _markingObject = (PlannerNodeMarkingObject)SingletonMonoBehaviour<ViewElementPool>.Instance.Pull(MarkingObject_Prefab);
                    _markingObject.transform.SetParent(Root, false);
                    _markingObject.transform.SetAsLastSibling();
                }

                _markingObject.OnToggle(true);
            }
            else
            {
                if (_markingObject)
                {
                    // Turning marking off only toggles the overlay, which stays attached for
                    // reuse.
                    _markingObject.OnToggle(false);
                }
            }
        }
    }

    public bool Error
    {
        get { return _error; }
        set
        {
            // Unlike Marking, the error overlay does not depend on UseMarking.
            _error = value;
            if (_error)
            {
                if (!_errorObject)
                {
                    _errorObject = (PlannerNodeMarkingObject)SingletonMonoBehaviour<ViewElementPool>.Instance.Pull(ErrorObject_Prefab);
                    _errorObject.transform.SetParent(Root, false);
                    _errorObject.transform.SetAsLastSibling();
                }

                _errorObject.OnToggle(true);
            }
            else
            {
                if (_errorObject)
                {
                    _errorObject.OnToggle(false);
                }
            }
        }
    }

    #endregion

    #region Tooltip

    public void OnPointerEnter(PointerEventData eventData)
    {
        StringBuilder builder = new StringBuilder();

        string name = Localize.OutpostName(Type.Type);

        builder.AppendFormat(UI_Manager.Primary("<size=+4>{0}</size>\n\n"), name);

        string status = string.Empty;
        switch (_status)
        {
            case BuildingStatus.Locked:
                status += " is Locked";
                break;
            case BuildingStatus.Available:
                status += " is Available";
                break;
            case BuildingStatus.Built:
                status += " is Built and Operational";
                break;
            case BuildingStatus.Error:
                status += " is Inoperational!";
                break;
            default:
                throw new System.ArgumentOutOfRangeException();
        }

        // Example: with Number 1 and a maximum of 3, the line reads the name, then " 02", then the
        // status. With a maximum of 1, no number is added.
        builder.AppendLine($"{name}{(_maxTotal <= 1 ? string.Empty : $" 0{Number + 1}")}{status}");

        // Uses the same next-level cost as Display; MatState formats it against the station's
        // current resources with a less-than comparison.
        OutpostStats stats = new OutpostStats(Station, HexIndex.Unknown, Type.Type, _outpost == null ? 1 : _outpost.Level + 1);
        var cost = stats.GetCost() * Station.Stats[Attrib.COST_MULTIPLIER];
        var costString = UI_Manager.MatState(cost, Station.CurrentResources, UI_Manager.CompareOp.Less, " ");

        // The {1} placeholder picks the heading: "Build cost" for an empty slot, "Upgrade cost"
        // otherwise.
        builder.AppendFormat("<line-height=150%>\n{1}:\n<size=+2>{0}</size>\n\n", costString, _outpost == null ? "Build cost" : "Upgrade cost");


        string productionString = UI_Manager.GetOutpostRecipeString(Type.Type, _outpost == null ? 1 : _outpost.Level + 1, "Required Commodities:");

        builder.AppendLine();
        builder.AppendLine(productionString);

        SingletonSerializedMonoBehaviour<UI_Manager>.Instance.ShowHoverTooltip(builder.ToString());
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        SingletonSerializedMonoBehaviour<UI_Manager>.Instance.HideHoverTooltip();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
    }

    #endregion
}
