/*
 * Shows the details and production controls for one unit type at the selected cell's station.
 * Setting Data builds a one-unit preview unit and its per-unit cost, then either opens the
 * production controls or lists the unmet requirements. The chosen count is held in the preview
 * unit, and each count change goes through UpdateDisplayUnitCount, which refreshes the input text,
 * stats and cost totals. CalculateCaps works out the affordable maximum from station resources and
 * feeds the input restrictor, the max label and the produce button. ProduceUnit sends the request,
 * and a successful response reruns CalculateCaps through the listener registered while enabled.
 */
using System.Linq;
using System.Text;
using Assets.UI_Resources.UI_Scripts;
using Assets.UI_Resources.UI_Scripts.Controls;
using Prosper;
using Prosper.Client.Localization;
using Prosper.Entities.Outposts;
using Prosper.Entities.Stations;
using Prosper.Layout;
using Starborne.Client.Assets.Code.Components.Network;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Utility;
using Starborne.Client.UI_Resources.UI_Scripts.Panels.ShipyardPanel;
using Starborne.Commons.Attributes;
using Starborne.Commons.Attributes.Cards;
using Starborne.Commons.Networking;
using Starborne.GameRules.Structures;
using Starborne.GameRules.Units;
using DravaRix;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ProducableUnitDetailModule : MonoBehaviour, IModule<UnitType>
{
    public GameObject SelectedUnitPanel;
    public GameObject NoneSelectedPanel;

    [Separator("Unit Details Panel")]
    public TextMeshProUGUI MaxUnitCountText;
    public TextMeshProUGUI UnitTypeText;
    public Image UnitTypeIcon;
    [Header("Statistics")]
    public TextMeshProUGUI StatLabels;
    public TextMeshProUGUI StatValues;

    [Separator("Production Panel")]
    public GameObject ProductionPanel;
    public TextMeshProUGUI LaborCostText;
    public TextMeshProUGUI GasCostText;
    public TextMeshProUGUI CrystalCostText;
    public TextMeshProUGUI MetalCostText;
    public TextMeshProUGUI TimeCostText;

    public TMP_InputField UnitCount;
    public TMP_InputNumberRestriction CountRestrictor;
    public Button MinButton;
    public Button MaxButton;
    public Button ProduceButton;

    [Separator("Locked Panel")]
    public GameObject LockedPanel;
    public TextMeshProUGUI LockedDescription;

    /// <summary>
    /// Captured when Data is set, while the Station property reads the selected cell again on each
    /// access.
    /// </summary>
    private Prosper.Entities.Stations.Station _station;
    /// <summary>
    /// Lowest whole number of units the station's resources pay for, set by CalculateCaps; starts
    /// at int.MaxValue before the minimum is taken.
    /// </summary>
    private int _affordCap;
    /// <summary>
    /// Preview unit whose Count is the quantity currently chosen in the UI.
    /// </summary>
    private Prosper.Unit _displayUnit;
    private UnitStats _unitStats;
    /// <summary>
    /// Cost of one unit, because the preview unit is created with count 1 when Data is set; totals
    /// shown to the player multiply it by the count.
    /// </summary>
    private Prosper.DynamicResource _cost;
    private UnitType _type;

    protected void OnEnable()
    {
        // Registered only while enabled and removed in OnDisable, so a disabled module does not
        // react to produce responses.
        Prosper.NetworkRelay.AddListener(Prosper.OperationCode.ProduceUnit, OnProduceUnitResponse);
    }

    protected void OnDisable()
    {
        Prosper.NetworkRelay.RemoveListener(Prosper.OperationCode.ProduceUnit, OnProduceUnitResponse);
    }

    private void OnProduceUnitResponse(ExitGames.Client.Photon.OperationResponse response)
    {
        // Only a return code of 0 triggers a recount, since a completed production spends
        // resources and lowers the affordable cap.
        if (response.ReturnCode == 0)
        {
            CalculateCaps();
        }
    }

    public int MaxCount
    {
        get
        {
            // Admins get no upper bound, so the restrictor, max label and increment checks all use
            // int.MaxValue instead of the resource-based cap.
            if (AdminHandler.IsAdmin)
            {
                return int.MaxValue;
            }

            return _affordCap;
        }
    }

    public bool IsUnlocked { get { return CanProduce; } }

    public bool CanProduce
    {
        get
        {
            return Station.CanHandle(_type);
        }
    }

    public UnitType Data
    {
        get { return _type; }
        set
        {
            _type = value;
            if (_type != UnitType.Invalid)
            {
                // Appends a smaller second line naming the category, so the type label shows the
                // class name with its category beneath.
                var shipClass = Prosper.Localization.Localize.ShipClass(_type);
                UnitTypeText.text = shipClass.ClassName + OffenseDefense(shipClass);

                // The fields are set in this order because UpdateDisplayUnitCount and
                // CalculateCaps read _station, _displayUnit and _cost.
                _station = Prosper.UI.CellSelector.SelectedCell.Station;
                _displayUnit = new Prosper.Unit(_type, _station, 1);
                _unitStats = new UnitStats(_displayUnit);
                _cost = _unitStats.GetTotalCost();
                UpdateDisplayUnitCount(_displayUnit.Count);

                SetupProducableInteractability(IsUnlocked);

                SelectedUnitPanel.SetActive(true);
                NoneSelectedPanel.SetActive(false);
            }
            else
            {
                SelectedUnitPanel.SetActive(false);
                NoneSelectedPanel.SetActive(true);
            }
        }
    }

    private string OffenseDefense(ShipClass shipClass)
    {
        string s;
        switch (shipClass.Type)
        {
            case UnitType.Corvette:
            case UnitType.Destroyer:
            case UnitType.Battleship:
            case UnitType.Intimidator:
                s = "unit_category_offense".Loc();
                break;
            case UnitType.Fighter:
            case UnitType.Carrier:
            case UnitType.Frigate:
                s = "unit_category_defense".Loc();
                break;
            default:
                s = "unit_category_utility".Loc();
                break;
        }
        // TextMeshPro rich text, so the category appears on a new line eight points smaller than
        // the class name.
        return $"\n<size=-8>{s}</size>";
    }

    private void SetupStats()
    {
        UnitStatStringContainer stats = UnitStringHelper.Instance.GetAttributeStatsStrings(_displayUnit);
        StatLabels.text = stats.Labels;
        StatValues.text = stats.Values;
    }

    private void SetupProducableInteractability(bool isUnlocked)
    {
        if (isUnlocked)
        {
            ProductionPanel.SetActive(true);
            LockedPanel.SetActive(false);

            // Both buttons are turned on together here and turned off together in the locked
            // branch.
            MaxButton.interactable = true;
            MinButton.interactable = true;

            CalculateCaps();
            UpdateResources();

            // Overwrites the button state that CalculateCaps already set, with the same test.
            var anyAffordability = MaxCount > 0;

            UnitCount.interactable = true;
            ProduceButton.interactable = anyAffordability;
        }
        else
        {
            ProductionPanel.SetActive(false);
            LockedPanel.SetActive(true);

            MaxButton.interactable = false;
            MinButton.interactable = false;
            ProduceButton.interactable = false;
            UnitCount.interactable = false;

            // Builds one line per unmet requirement; met requirements add nothing, so the text is
            // empty when every listed requirement is met.
            var sb = new StringBuilder();

            var definition = UnitRules.GetDefinition(_type);
            foreach (var bt in definition.RequiredBuildings)
            {
                var requiredBuilding = BuildingRules.GetDefinition(bt);
                var level = Station.BuildingHandler.GetLevel(bt);
                // A level of 0 counts as the building being absent; any higher level satisfies the
                // requirement.
                if (level == 0)
                {
                    sb.Append($"Requires building: {requiredBuilding.Name}\n");
                }
            }

            foreach (var requiredOutpost in definition.RequiredOutposts)
            {
                // An outpost of the required type must exist and be operational, and each case
                // gets its own message.
                var outpost = Station.Outposts.FirstOrDefault(op => op.OPType == requiredOutpost);

                var outpostDef = OutpostRules.GetDefinition(requiredOutpost);
                if (outpost == null)
                {
                    sb.Append($"Requires outpost: {outpostDef.Name}\n");
                }
                else if (!outpost.IsOperational)
                {
                    sb.Append($"{outpostDef.Name} is not operational.\n");
                }
            }

            foreach (var cardId in definition.RequiredCards)
            {
                var localizedCard = Prosper.Localization.Localize.Card(cardId);
                bool foundCard = false;
                // Scans every attached card without stopping early; a single matching ID is
                // enough.
                foreach (var card in Station.Cards.AllCards)
                {
                    if (card.ID == cardId)
                        foundCard = true;
                }

                if (!foundCard)
                {
                    sb.Append($"Requires card: {localizedCard.Name}\n");
                }
            }

            LockedDescription.text = sb.ToString();
        }
    }

    private void UpdateResources()
    {
        // Labor shows Upkeep as read from the preview unit, while the three resource costs below
        // are the per-unit cost times the count.
        LaborCostText.text = $"{_displayUnit.Upkeep}";
        GasCostText.text = $"{_cost.Gases * _displayUnit.Count}";
        CrystalCostText.text = $"{_cost.Crystals * _displayUnit.Count}";
        MetalCostText.text = $"{_cost.Metals * _displayUnit.Count}";
        // Production time scales linearly with count: a 10-minute build for one unit shows as 30
        // minutes for a count of 3.
        var staticTime = System.TimeSpan.FromTicks(_station.Garrison.GetProductionSpeedAsGameTime(_displayUnit.Type).Ticks * _displayUnit.Count);
        TimeCostText.text = staticTime.ToStringAsTime();
    }

    public Prosper.Entities.Stations.Station Station { get { return Prosper.UI.CellSelector.SelectedCell.Station; } }

    private void CalculateCaps()
    {
        var currentResources = Station.CurrentResources;
        _affordCap = int.MaxValue;

        // Takes the smallest ratio of available to required amount over resource indices 1 to 3;
        // for example amounts 500, 300, 900 against costs 100, 50, 200 give 5, 6 and 4, so the cap
        // is 4.
        for (var j = 1; j < 4; j++)
        {
            // The cast truncates toward zero, so a partial unit's worth of resources does not
            // count.
            int val = (int)(currentResources[j] / _cost[j]);
            if (val < _affordCap)
            {
                _affordCap = val;
            }
        }

        // Looks up the restrictor on the input field when none was assigned in the Inspector.
        if(CountRestrictor == null)
        {
            CountRestrictor = UnitCount.GetComponent<TMP_InputNumberRestriction>();
        }

        CountRestrictor.MinimumValue = 1;
        // The maximum is kept at 1 or more so it never falls below the minimum of 1, even when
        // nothing is affordable; the produce button still goes off in that case.
        CountRestrictor.MaximumValue = MaxCount != 0 ? MaxCount : 1;
        ProduceButton.interactable = MaxCount > 0;
        MaxUnitCountText.text = "Max: " + MaxCount;
    }

    public void SetCountToMax()
    {
        CalculateCaps();

        // Jumps to the affordable count, lowered to the unit's ResourceMax stat; a unit whose
        // rules lack that stat reads 0 and is capped by the affordable count alone.
        var resourceMax = (int)_displayUnit.Stats[Prosper.Attrib.ResourceMax];
        UpdateDisplayUnitCount(resourceMax > 0 ? Mathf.Min(_affordCap, resourceMax) : _affordCap);
    }

    public void CountInputChanged()
    {
        int newVal;
        if (int.TryParse(UnitCount.text, out newVal))
        {
            // Returns early when the text already matches the count, so writing the text back in
            // UpdateDisplayUnitCount does not cause a second refresh.
            if (newVal == _displayUnit.Count)
                return;

            // Values below 1 become 1 and values above MaxCount become MaxCount; for example, with
            // a cap of 4, an entry of 9 becomes 4.
            if (newVal <= 0)
            {
                newVal = 1;
            }
            else if (newVal > MaxCount)
            {
                newVal = MaxCount;
            }

            ProduceButton.interactable = true;
            UpdateDisplayUnitCount(newVal);
        }
        else
        {
            // Text that is not a number, such as an empty field, turns off the produce button
            // without changing the count.
            ProduceButton.interactable = false;
        }
    }

    /// <summary>
    /// The single path for count changes: it writes the count to the preview unit, mirrors it into
    /// the input text, then redraws stats and costs for that count.
    /// </summary>
    private void UpdateDisplayUnitCount(int count)
    {
        _displayUnit.SetCount(count);
        UnitCount.text = _displayUnit.Count.ToString();
        SetupStats();
        UpdateResources();
    }

    public void SetCountToMin()
    {
        UpdateDisplayUnitCount(1);
    }

    public void DecrementCount()
    {
        int value;
        // Stops at 1, and the text must still parse as a number.
        if (_displayUnit.Count > 1 && int.TryParse(UnitCount.text, out value))
        {
            UpdateDisplayUnitCount(_displayUnit.Count - 1);
        }
    }

    public void IncrementCount()
    {
        int value;
        // Stops at MaxCount, which is int.MaxValue for admins.
        if (_displayUnit.Count < MaxCount && int.TryParse(UnitCount.text, out value))
        {
            UpdateDisplayUnitCount(_displayUnit.Count + 1);
        }
    }

    /// <summary>
    /// Recomputes the cap from current resources first, clamps the requested count into
    /// 1..MaxCount, applies it, and returns the count the preview unit ends up holding.
    /// </summary>
    public int ValidateInput(int count)
    {
        CalculateCaps();

        count = Mathf.Clamp(count, 1, MaxCount);

        UpdateDisplayUnitCount(count);

        return _displayUnit.Count;
    }

    public void ProduceUnit()
    {
        int value;
        // Nothing is sent while the input text is not a number, even though the count itself comes
        // from the preview unit and not from the text.
        if(!int.TryParse(UnitCount.text, out value))
        {
            return;
        }

        if (_displayUnit.Count > 0 && _station != null)
        {
            // The station captured when Data was set is used, not the currently selected one, and
            // the chosen count goes in the UnitStats parameter.
            Prosper.NetworkRelay.SendOperation(Prosper.OperationCode.ProduceUnit,
                                        new ParameterPair(ParameterCode.StationId, _station.Id),
                                        new ParameterPair(ParameterCode.UnitType, _type),
                                        new ParameterPair(ParameterCode.UnitStats, (int) _displayUnit.Count));
        }
    }
}
