/*
 * Fills a popup that describes either an outpost or a station building, and wires its
 * construct/upgrade and downgrade/recycle buttons. The outpost overloads show artwork, a role
 * icon, level text and a status header, and hide both action panels. The building overload stores
 * a module, works out whether the buttons can be used from queue capacity and affordability, and
 * picks a colour scheme and panels from the node status. It then fills cost and time text through
 * SetOps and SetResourceCosts. Upgrade and Downgrade send requests through the INodeOperations
 * that only the building overload creates, so that overload must run first.
 */
using System;
using System.Linq;
using DravaRix;
using DravaRix.UnityExtensions;
using Assets.Code.Components.Interface;
using Assets.Code.Components.Interface.ScriptableObjects;
using Assets.UI_Resources.UI_Scripts;
using Prosper.Entities.Outposts;
using Prosper.Entities.Stations;
using Prosper.GamePieces.Structures.Buildings;
using Prosper.Localization;
using Prosper.UI.Builder;
using Starborne.GameRules.Structures;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using XColor = DravaRix.UnityExtensions.XColor;

public class BuildingDetailPopup : ViewElementFade
{
    [Header("Pop Up Building Info")]
    public Image BuildingTypeImage;
    public TextMeshProUGUI BuildingName;
    public TextMeshProUGUI FlavorLabel;
    public TextMeshProUGUI Description;
    public TextMeshProUGUI LevelAndSlots;
    /// <summary>
    /// Indexed by the integer value of a building role: the one entry whose index equals the role
    /// is shown and the rest are hidden.
    /// </summary>
    public GameObject[] RoleIconsGameObject;

    [Header("Create/Upgrade Button")]
    public TextMeshProUGUI UpgradeRes;

    public Button OperateButton;
    public TextMeshProUGUI OperateButtonText;
    public GameObject OperatePanel;
    public GameObject OperateDisabled;

    [Header("Downgrade/Recycle Button")]
    public TextMeshProUGUI DowngradeRes;

    public Button DowngradeButton;
    public TextMeshProUGUI DowngradeButtonText;
    public GameObject DowngradePanel;
    public GameObject DowngradeDisabled;

    [Header("Status Color Schemes")]
    public UI_ColorSetterFixed ColorSetter;

    public ColorScheme ColorSchemeLocked;
    public ColorScheme ColorSchemeAvailable;
    public ColorScheme ColorSchemeBuilt;
    public ColorScheme ColorSchemeDisabled;

    [Header("Status Color Objects")]
    public GameObject ObjectStatusHeader;

    public TextMeshProUGUI ObjectStatusLabel;

    /// <summary>
    /// Label for the downgrade button when the downgrade would take a level-1 building away
    /// entirely.
    /// </summary>
    private const string _recycleText = "Recycle";
    private const string _downgradeText = "Downgrade";
    private const string _upgradeText = "Upgrade";
    private const string _constructText = "Construct";

    /// <summary>
    /// Horizontal indents passed to UI_Manager for the material columns; the entry at index 3 also
    /// places the construction time after them.
    /// </summary>
    private static readonly float[] _materialsIndents = { 0.1f, 22f, 44f, 67f };
    public static Action<PlannerBuildingNode> NodeChanged;

    /// <summary>
    /// Created by the building Setup overload; the outpost overloads leave it untouched.
    /// </summary>
    private INodeOperations _nodeOperations;
    /// <summary>
    /// Kept between calls, so calling Setup() with no argument refreshes the last module shown.
    /// </summary>
    private IBuildingModule _buildingModule;

    /// <summary>
    /// Reads through the module with no null check, unlike Type and Building, so it needs a module
    /// stored by the building Setup.
    /// </summary>
    private Station Station => _buildingModule.Handler.Station;
    /// <summary>
    /// Falls back to a fresh default definition when no module is stored.
    /// </summary>
    private BuildingDefinition Type => _buildingModule?.Building.Type ?? new BuildingDefinition();
    private Building Building => _buildingModule?.Building;
    /// <summary>
    /// One above the level the handler reports after queued construction: if it reports 3,
    /// NextLevel is 4; 0 when no module is stored.
    /// </summary>
    private int NextLevel => _buildingModule == null ? 0 : _buildingModule.Handler.GetLevelAfterConstruction(Building.TypeId) + 1;
    private Building NextLevelBuilding
    {
        get
        {
            // Works on a copy set to the level after construction, so cost lookups never change the
            // displayed building.
            Building building = new Building(Building);
            building.Level = NextLevel;
            return building;
        }
    }

    /// <summary>
    /// Convenience overload that reads the type and level from an outpost.
    /// </summary>
    public void Setup(Outpost outpost, PlannerOutpostNode.BuildingStatus status)
    {
        Setup(outpost.OPType, outpost.Level, status);
    }

    public void Setup(OutpostType type, int level, PlannerOutpostNode.BuildingStatus status)
    {
        BuildingTypeImage.sprite = UIImageHandler.Instance.GenericSprite;
        // The generic sprite stays as a placeholder until the artwork callback replaces it; a
        // level of 0 is passed as the flag.
        UIImageHandler.Instance.GetOutpostArtwork(type, level == 0, sprite => BuildingTypeImage.sprite = sprite);

        OutpostDefinition outpostDefinition = OutpostRules.GetDefinition(type);
        // The role icon comes from the outpost's first required building, so a definition with an
        // empty RequiredBuildings list would throw here.
        BuildingRequirement req = outpostDefinition.RequiredBuildings[0];
        int role = (int)BuildingRules.GetDefinition(req.Id).Role;

        for (int i = 0; i < RoleIconsGameObject.Length; i++)
        {
            RoleIconsGameObject[i].SetActive(role == i);
        }

        BuildingName.text = Localize.OutpostName(type);
        Description.text = Localize.OutpostDescription(type);
        LevelAndSlots.text = $"<#ffffff88>Current Level:</color> {level} <#ffffff88>of</color> {OutpostRules.GetMaxOutpostLevel()} <#ffffff88>";
        FlavorLabel.text = string.Empty;

        // Outposts get no actions in this popup, so both button panels are hidden.
        OperatePanel.SetActive(false);
        DowngradePanel.SetActive(false);

        // Wip reuses the Built colour scheme, Built is the only status that hides the header, and
        // any other value throws.
        switch (status)
        {
            case PlannerOutpostNode.BuildingStatus.Locked:
                ObjectStatusHeader.SetActive(true);
                ObjectStatusLabel.text = "Outpost is Locked";
                ColorSetter.ColorScheme = ColorSchemeLocked;
                break;

            case PlannerOutpostNode.BuildingStatus.Available:
                ObjectStatusHeader.SetActive(true);
                ObjectStatusLabel.text = "Outpost is Available";
                ColorSetter.ColorScheme = ColorSchemeAvailable;
                break;

            case PlannerOutpostNode.BuildingStatus.Wip:
                ObjectStatusHeader.SetActive(true);
                ObjectStatusLabel.text = "Outpost is Under Construction";
                ColorSetter.ColorScheme = ColorSchemeBuilt;
                break;

            case PlannerOutpostNode.BuildingStatus.Built:
                ObjectStatusHeader.SetActive(false);
                ColorSetter.ColorScheme = ColorSchemeBuilt;
                break;

            case PlannerOutpostNode.BuildingStatus.Error:
                ObjectStatusHeader.SetActive(true);
                ObjectStatusLabel.text = "Outpost is Disabled";
                ColorSetter.ColorScheme = ColorSchemeDisabled;
                break;

            default:
                throw new ArgumentOutOfRangeException(nameof(status), status, null);
        }
    }

    /// <summary>
    /// A null argument reuses the stored module; if none was ever stored, nothing is changed.
    /// </summary>
    public void Setup(IBuildingModule buildingModule = null)
    {
        if (buildingModule != null)
        {
            _buildingModule = buildingModule;
        }

        if (_buildingModule == null)
        {
            return;
        }

        // A new player operations object each time, so the buttons send network construction
        // requests.
        _nodeOperations = new NodePlayerOperations();

        BuildingTypeImage.sprite = UIImageHandler.Instance.GenericSprite;
        UIImageHandler.Instance.GetBuildingArtwork(Building.TypeId, Building.Level == 0, sprite => BuildingTypeImage.sprite = sprite);

        for (int i = 0; i < RoleIconsGameObject.Length; i++)
        {
            RoleIconsGameObject[i].SetActive((int)Type.Role == i);
        }

        BuildingName.text = Type.Name;

        //color for slot
        Color slotColor = LevelAndSlots.color;
        // This reads the scheme still set from the previous Setup, because the status switch below
        // assigns a new one later. Example: an unbuilt building reserving 2 slots with 1 remaining
        // gets the negative colour.
        if (Building.Level == 0 && Building.SlotReservation > Station.BuildingSlotsRemaining)
        {
            slotColor = ColorSetter.ColorScheme.Negative.Color;
        }

        // Pluralised only above one: a reservation of 1 gives "Administrator", 3 gives
        // "Administrators".
        LevelAndSlots.text = $"<#ffffff88>Current Level:</color> {Building.Level} <#ffffff88>of</color> {Building.MaxLevel} <#ffffff88>- Administrator{(Building.SlotReservation <= 1 ? string.Empty : "s")}:</color> <#{slotColor.ToStringHexRGB()}>{Building.SlotReservation}</color>";

        // Base button states: operate needs a free queue slot and an affordable next-level cost;
        // downgrade needs a free slot and a built level. The branches below may turn operate off.
        bool canConstruct = !Station.BuildingHandler.IsConstructionQueueFull();
        bool isBuildingAffordable = Station.Affords(NextLevelBuilding.GetCost());
        OperateButton.interactable = canConstruct && isBuildingAffordable;
        DowngradeButton.interactable = canConstruct && Building.Level != 0;
        string descText = string.Empty;
        // A full queue overrides the node status: the building is shown as locked, with the
        // reasons listed by SetLockedDescription.
        if (_buildingModule.Handler.IsConstructionQueueFull())
        {
            ColorSetter.ColorScheme = ColorSchemeLocked;
            ObjectStatusHeader.SetActive(true);
            ObjectStatusLabel.text = "Building is Locked";
            SetOps(true, false);
            OperateButton.interactable = false;
            OperateButtonText.text = Building.Level != 0 ? _upgradeText : _constructText;
            BuildingDefinition td = BuildingRules.GetDefinition(_buildingModule.Building.TypeId);
            descText = SetLockedDescription(td);
        }
        else
        {
            // The module must be a PlannerBuildingNode here, otherwise the cast throws.
            switch (((PlannerBuildingNode) _buildingModule).Status)
            {
                case PlannerBuildingNode.BuildingStatus.Locked:
                    ColorSetter.ColorScheme = ColorSchemeLocked;
                    ObjectStatusHeader.SetActive(true);
                    ObjectStatusLabel.text = "Building is Locked";
                    // Fills the upgrade cost even though the button is forced off, so the player
                    // still sees what the next level would cost.
                    SetOps(true, false);
                    OperateButton.interactable = false;
                    OperateButtonText.text = Building.Level != 0 ? _upgradeText : _constructText;
                    BuildingDefinition defLock = BuildingRules.GetDefinition(_buildingModule.Building.TypeId);
                    descText += SetLockedDescription(defLock);
                    break;

                case PlannerBuildingNode.BuildingStatus.Available:
                    ColorSetter.ColorScheme = ColorSchemeAvailable;
                    ObjectStatusHeader.SetActive(false);
                    SetOps(true, false);
                    OperateButtonText.text = _constructText;
                    break;

                case PlannerBuildingNode.BuildingStatus.Built:
                    ColorSetter.ColorScheme = ColorSchemeBuilt;
                    ObjectStatusHeader.SetActive(false);
                    // Upgrade is offered only below max level; downgrade is always shown and reads
                    // Recycle at level 1.
                    SetOps(!Building.IsMaxLevel, true);
                    OperateButtonText.text = _upgradeText;
                    DowngradeButtonText.text = Building.Level != 1 ? _downgradeText : _recycleText;
                    break;

                case PlannerBuildingNode.BuildingStatus.Error:
                    ColorSetter.ColorScheme = ColorSchemeDisabled;
                    ObjectStatusHeader.SetActive(true);
                    ObjectStatusLabel.text = "Technical dependencies: Building cannot be Upgraded";
                    // Upgrade is hidden while downgrade stays available, so a blocked building can
                    // still be reduced.
                    SetOps(false, true);
                    DowngradeButtonText.text = Building.Level != 1 ? _downgradeText : _recycleText;
                    break;

                case PlannerBuildingNode.BuildingStatus.Wip:
                    ColorSetter.ColorScheme = ColorSchemeBuilt;
                    ObjectStatusHeader.SetActive(true);
                    ObjectStatusLabel.text = "Structure is under construction";
                    // The panels follow the queued target level rather than the current one.
                    // Example: level 2 queued to 3 with max 5 shows the upgrade cost for level 4.
                    int nextConstructingLevel = _buildingModule.Handler.GetLevelAfterConstruction(Building.TypeId);

                    if (nextConstructingLevel > Building.Level && nextConstructingLevel < Building.MaxLevel)
                    {
                        OperatePanel.SetActive(true);
                        OperateButtonText.text = _upgradeText;
                        SetResourceCosts(UpgradeRes, nextConstructingLevel + 1);
                    }
                    else
                    {
                        OperatePanel.SetActive(false);
                    }

                    // Example: level 3 queued down to 2 shows the cost for level 1. The button
                    // states keep the base values worked out above.
                    if (nextConstructingLevel < Building.Level && nextConstructingLevel > 0)
                    {
                        DowngradePanel.SetActive(true);
                        DowngradeButtonText.text = NextLevel != 1 ? _downgradeText : _recycleText;
                        SetResourceCosts(DowngradeRes, nextConstructingLevel - 1, checkValidity: false);
                    }
                    else
                    {
                        DowngradePanel.SetActive(false);
                    }

                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        // The disabled overlays and the negative label style follow the final interactable state,
        // after every branch has had its say.
        OperateDisabled.SetActive(!OperateButton.interactable);
        if (!OperateButton.interactable)
        {
            OperateButtonText.text = $"<style=\"negative\">{OperateButtonText.text}</style>";
        }

        DowngradeDisabled.SetActive(!DowngradeButton.interactable);
        if (!DowngradeButton.interactable)
        {
            DowngradeButtonText.text = $"<style=\"negative\">{DowngradeButtonText.text}</style>";
        }

        FlavorLabel.text = string.Empty;
        // The locked reasons form a negative-styled first line; when there are none, an empty
        // styled segment and a newline still come before the description.
        Description.text = $"{"<style=\"negative\">"}{descText}{"</style>"}\n" + GetBuildingDescription();
    }

    /// <summary>
    /// The upgrade cost is filled even when its panel is hidden. The downgrade cost is for one
    /// level below the level after construction: if that level is 3, NextLevel is 4 and the cost
    /// shown is for level 2.
    /// </summary>
    private void SetOps(bool canUpgrade, bool canDowngrade)
    {
        OperatePanel.SetActive(canUpgrade);
        OperateDisabled.SetActive(!canUpgrade);
        SetResourceCosts(UpgradeRes, NextLevel);

        DowngradePanel.SetActive(canDowngrade);
        if (canDowngrade)
        {
            // Shown without comparing against resources, since checkValidity is false.
            SetResourceCosts(DowngradeRes, NextLevel - 2, checkValidity: false);
        }
    }

    /// <summary>
    /// Adds one bullet line for each failed condition and returns an empty string when none fail.
    /// </summary>
    private string SetLockedDescription(
        BuildingDefinition buildingDefinition)
    {
        string description = string.Empty;

        if (_buildingModule.Handler.IsConstructionQueueFull())
        {
            description += $"• You have no available building queue slots\n";
        }

        if (buildingDefinition.Tier > Station.BuildingTier)
        {
            description += $"• This structure requires a higher Station Level\n";
        }

        // True if any required building, looked up through the handler, is below its required
        // level.
        if (buildingDefinition.Required.Any(req => _buildingModule.Handler.GetBuilding(req.Id).Level < req.Level))
        {
            description += $"• This structure's dependencies don't have the required level\n";
        }

        // True if any required card id is missing from the station's card ids.
        if (buildingDefinition.RequiredCards.Any(cardId => !Station.Cards.AllCards.Select(c => c.ID).Contains(cardId)))
        {
            description += $"• This structure need to be unlocked with a card\n";
        }

        return description;
    }

    private string GetBuildingDescription()
    {
        return Localize.Building(Type.Id).Description;
    }

    /// <summary>
    /// Works on a copy set to the given level, so the displayed building is not changed. It writes
    /// the cost and construction time for that level.
    /// </summary>
    private void SetResourceCosts(TextMeshProUGUI label, int level, bool checkValidity = true)
    {
        Building building = new Building(Building);
        building.Level = level;

        var cost = building.GetCost();
        TimeSpan constructionTime = building.GetConstructionTime();

        string timeRes = " <sprite=\"ResIcons\" name=\"Time\"> " + constructionTime.ToStringAsTime();
        string timeString = UI_Manager.Indent(
            timeRes,
            _materialsIndents[3]);

        // With checkValidity, the cost is rendered against the station's current resources using
        // CompareOp.Less; without it, only the plain amounts are shown.
        label.text = !checkValidity
            ? UI_Manager.Mat(cost, materialsIndents: _materialsIndents) + timeString
            : UI_Manager.MatState(
                cost,
                Station.CurrentResources,
                materialsIndents: _materialsIndents,
                compareOp: UI_Manager.CompareOp.Less) + timeString;
    }

    #region button functionality

    /// <summary>
    /// Does nothing without a station; otherwise sends the module's building type id.
    /// </summary>
    public void Upgrade()
    {
        if (Station == null)
        {
            return;
        }

        _nodeOperations.Upgrade(Station, _buildingModule.Type.Id);
    }

    public void Downgrade()
    {
        if (Station == null)
        {
            return;
        }

        _nodeOperations.Downgrade(Station, _buildingModule.Type.Id);
    }

    #endregion button functionality
}
