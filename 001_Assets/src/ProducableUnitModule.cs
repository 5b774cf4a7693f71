/*
 * One entry in the shipyard's list of buildable ship types. Assigning Data fills its name, color
 * and artwork for the selected station, and Select reports the entry to the owning IShipyardPanel.
 * A debug-only button sends a command that grants units. The cell selector's selected station must
 * be set whenever Data is assigned or GimmeSome runs.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Assets.Code.Components.Interface;
using Assets.Code.Components.Interface.ScriptableObjects;
using Assets.UI_Resources.UI_Scripts.Panels;
using Prosper;
using Prosper.Client.Localization;
using Prosper.Entities.Stations;
using Prosper.Layout;
using Prosper.UI;
using Starborne.Commons.Networking;
using Prosper.Localization;

public class ProducableUnitModule : ViewElementFade, IModule<UnitType>
{
    [Header("Producable Unit Item")]
    public Button Button;
    public Image Icon;
    public TextMeshProUGUI TypeName;
    public float FadeDelay;
    public Button DebugButton;

    public UnitType Data
    {
        get
        {
            return _type;
        }
        set
        {
            _type = value;
            // NoShip is stored but leaves the labels and icon as they were.
            if (value.Equals(UnitType.NoShip))
                return;

            ShipChassis chassis = Localize.ShipChassis(0, type: _type);
            ShipClass shipClass = Localize.ShipClass(_type);
            TypeName.text = $"<size=-4>{chassis.ChassisName}</size>\n{shipClass.ClassName}";
            ColorScheme colorScheme = UI_ColorSetter.GetColorScheme();

            // The name is drawn in the negative color when the selected station cannot handle this
            // type.
            bool canHandle = CellSelector.SelectedCell.Station.CanHandle(_type);
            TypeName.color = canHandle ? colorScheme.Primary.Color : colorScheme.Negative.Color;

        	// Clears the icon before the asynchronous artwork request, so an earlier type's sprite
        	// doesn't linger until the callback runs.
        	Icon.sprite = UIImageHandler.Instance.GenericTransparentSprite;

            UIImageHandler.Instance.GetShipArtwork(_type, sprite =>
            {
				Icon.sprite = sprite;
			});
        }
    }

    public override void Show(int index = 0)
    {
        base.Show(index);
        // Staggers entry by index: with FadeDelay 0.05, item 3 starts fading after 0.15 s.
        if (FadeOnEnter)
            Fade(false, null, true, -1f, index * FadeDelay);
    }

    private UnitType _type;
    [HideInInspector]
    public IShipyardPanel ShipyardPanel;

    public void Select()
    {
        Button.Select();
        ShipyardPanel.ChangeSelected(this);
    }

    public void Deselect()
    {
    }

    public void GimmeSome()
    {
        Station station = CellSelector.SelectedCell.Station;
        // Sends the text command gimmeunits with the station id, the type name and a count of 100.
        NetworkRelay.SendOperation(OperationCode.Command, new ParameterPair(ParameterCode.StringParam, $"gimmeunits {station.Id} {_type.ToString()} 100"));
    }

    public override void OnEnable()
    {
        base.OnEnable();
        DebugButton.gameObject.SetActive(DebugDetails.DetailsEnabled);
    }
}
