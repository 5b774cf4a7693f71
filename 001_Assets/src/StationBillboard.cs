/*
 * Fills a station panel with its name, a two-digit claim radius label, owner name, labor panel,
 * fleet indicator and capital star. The labor panel appears only for stations the local player
 * owns and shows current deuterium rounded down, in the bright invalid color when the station is
 * out of supply. NPC owners are tinted magenta, and the fleet image shows when the local player
 * has fleets stationed there.
 */
using System.Linq;
using Prosper;
using Prosper.Entities.Stations;
using DravaRix;
using UnityEngine;
using UnityEngine.UI;

public class StationBillboard : MonoBehaviour
{
	private Station _station;

	public Text Name;

	public Text Level;

	public Text Owner;

	public GameObject LaborPanel;

	public Text Labor;

	public Image FleetImage;

	public Image CapitalStar;

	public void Setup(Station station)
	{
		_station = station;

		Name.text = _station.Name;

		// Claim radius 3 gives "L-03"; 14 gives "L-14".
		var label = "L-" + (_station.ClaimRadius < 10 ? "0" : string.Empty) + _station.ClaimRadius;
		Level.text = label;

		//Labor
		if (_station.Owner != Player.Me)
		{
			LaborPanel.SetActive(false);
		}
		else
		{
			LaborPanel.SetActive(true);
			// Deuterium is floored before display, so 12.9 shows as 12.
			Labor.text = _station.CurrentDeuterium.FloorToInt() + string.Empty;

			if (_station.IsOutOfSupply)
			{
				Labor.color = SingletonSerializedMonoBehaviour<UIColorHandler>.Instance.InvalidColorBright;
			}
		}


		Owner.text = _station.Owner.Name;
		if (_station.Owner.IsNpc)
		{
			Owner.color = Color.magenta;
		}

		// Player fleets
		var fleets = PlayerManager.Me.FleetsStationedAt(_station.Position).OrderBy(f => (byte)f.Type).ToList();
		var anyFleets = fleets.Any();
		FleetImage.gameObject.SetActive(anyFleets);

		// Set the capital star if this is a capital
		CapitalStar.gameObject.SetActive(_station.IsCapital);

	}
}
