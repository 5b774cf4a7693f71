/*
 * Lists the unit types that can be produced as selectable modules and sends the chosen one to a
 * detail module and to the ship preview scene. Toggling the panel on runs Setup, which destroys
 * the existing modules, creates one per eligible type in size-category order, and resets the
 * selection. ChangeSelected keeps exactly one module selected, and SetupProducableDetails passes
 * its type, or Invalid when none is selected, to the detail module.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Components.Interface;
using Assets.UI_Resources.UI_Scripts;
using Prosper;
using Prosper.Attributes.Effects;
using Prosper.Entities.Outposts;
using Prosper.Entities.Stations;
using Prosper.GamePieces.Structures.Buildings;
using Starborne.Client.UI_Resources.UI_Scripts.Panels.ShipyardPanel;
using Starborne.Commons.Attributes;
using Starborne.Commons.Attributes.Cards;
using Starborne.Commons.Entities;
using Starborne.GameRules.Structures;
using Starborne.GameRules.Units;
using DravaRix;
using UnityEngine;

[RequireComponent(typeof (PanelHeader))]
public class ShipyardPanel : ViewElementFade, IShipyardPanel
{
    public RectTransform ProducableUnitContainer;
    public ProducableUnitDetailModule ProducableUnitDetailModule;
    public GameObject ProducableUnitPrefab;

    private ProducableUnitModule _selectedProducable;
    private List<ProducableUnitModule> _unitTypeModules;

    public Prosper.Entities.Stations.Station Station { get { return Prosper.UI.CellSelector.SelectedCell.Station; } }

    public override void OnEnable()
    {
        // The list is created here so that Setup and Clear always have one to work with.
        _unitTypeModules = new List<ProducableUnitModule>();
        base.OnEnable();
    }

    public override void Init(AViewElement parent = null)
    {
        base.Init(parent);

        PanelHeader.SetupHeader("Shipyard");

        if (!ToggledOn)
        {
            InstantFade(true);
        }
    }

    public override void OnToggle(bool state)
    {
        ToggledOn = state;
        // The ship preview camera renders only while the panel is toggled on.
        ViewShipScene.Instance.Camera.enabled = state;
        Color(this, false);
        if (ToggledOn)
        {
            Setup();
        }

        // Each child gets its position in the list, both when shown and when hidden.
        for (int i = 0; i < ChildViewElements.Count; i++)
        {
            if (state)
                ChildViewElements[i].Show(i);
            else
                ChildViewElements[i].Hide(i);
        }

        Fade(!state);
    }

    public void Setup()
    {
        // Clear empties _unitTypeModules, so the count check below passes on every call and the
        // modules are rebuilt each time Setup runs.
        Clear();

        if (_unitTypeModules.Count <= 0)
        {
            // Eligible types are every enum value except Invalid whose rules mark it producible,
            // with Carrack left out.
            var unitTypes = EnumHelper.GetValues<UnitType>()
                                      .Where(ut => ut != UnitType.Invalid && UnitRules.GetDefinition(ut).Producible)
                                      .Where(ut => ut != UnitType.Carrack);
            // With no station on the selected cell, Setup returns before creating modules and
            // before updating the detail module.
            if (Station == null)
                return;
            foreach (var unitType in unitTypes.OrderBy(ut => ut.GetSizeCategory()))
            {
                var gameObject = Instantiate(ProducableUnitPrefab);
                gameObject.name = unitType.ToStringSharp();
                // Passing false keeps the prefab's local layout values instead of its world
                // position.
                gameObject.transform.SetParent(ProducableUnitContainer, false);

                var unitModule = gameObject.GetComponent<ProducableUnitModule>();
                ChildViewElements.Add(unitModule);
                unitModule.ShipyardPanel = this;
                unitModule.Data = unitType;
                _unitTypeModules.Add(unitModule);
            }
        }

        SetupProducableDetails();
    }

    public void ChangeSelected(ProducableUnitModule producable)
    {
        if (producable == null)
            return;

        // Selecting the module that is already selected skips the deselect, and only the details
        // and the ship preview refresh.
        var newProducable = _selectedProducable != producable || _selectedProducable == null;
        if (newProducable)
        {
            if (_selectedProducable != null)
            {
                _selectedProducable.Deselect();
                _selectedProducable = null;
            }
            _selectedProducable = producable;
        }

        SetupProducableDetails();

        ViewShipScene.Instance.SelectShip(_selectedProducable.Data);
    }

    private void SetupProducableDetails()
    {
        // Invalid makes the detail module show its nothing-selected panel.
        ProducableUnitDetailModule.Data = _selectedProducable != null ? _selectedProducable.Data : UnitType.Invalid;
    }

    private void Clear()
    {
        _selectedProducable = null;
        _unitTypeModules.Clear();

        // Destroy takes effect at the end of the frame, so removing children while iterating the
        // transform does not disturb the loop.
        foreach (Transform producable in ProducableUnitContainer)
        {
            ChildViewElements.Remove(producable.GetComponent<ProducableUnitModule>());
            Destroy(producable.gameObject);
        }
    }
}
