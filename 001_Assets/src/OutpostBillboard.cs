/*
 * Fills an outpost panel with its name, level label, owner and a fleet indicator. The label reads
 * like L-05 followed by the outpost state in parentheses, colored with the bright invalid color
 * when the outpost is not operational and the bright valid color otherwise; dead-space outposts
 * show L-?? instead. NPC owners are tinted magenta, and the fleet image appears only when the
 * local player has fleets stationed at the outpost's position.
 */
using System.Linq;
using System.Text;
using Prosper;
using Prosper.Entities.Outposts;
using DravaRix.UnityExtensions;
using UnityEngine;
using UnityEngine.UI;

public class OutpostBillboard : MonoBehaviour
{
	public Text Name;

	public Text Level;

	public Text Owner;

	public Image FleetImage;

	public void Setup(Outpost outpost)
	{
		Name.text = outpost.Name;

		var label = new StringBuilder();
		if (outpost.OPType != OutpostType.DeadSpace)
		{			
			// Levels below 10 get a leading zero: level 5 gives "L-05", level 12 gives "L-12".
			label.Append("L-" + (outpost.Level < 10 ? "0" : string.Empty) + outpost.Level);

			var color = !outpost.IsOperational
				? SingletonSerializedMonoBehaviour<UIColorHandler>.Instance.InvalidColorBright
				: SingletonSerializedMonoBehaviour<UIColorHandler>.Instance.ValidColorBright;

			label.AppendWithColor( color," (" + outpost.State + ")");
		}
		else
		{
			label.Append("L-??");
		}

		Level.text = label.ToString();

		if (outpost.Owner.IsNpc)
		{
			Owner.color = Color.magenta;
		}
		Owner.text = outpost.Owner.Name;

		// Player fleets
		var fleets = PlayerManager.Me.FleetsStationedAt(outpost.Position).OrderBy(f => (byte)f.Type).ToList();
		var anyFleets = fleets.Any();
		// Only whether the list is empty matters here; the ordering has no effect on what is
		// shown.
		FleetImage.gameObject.SetActive(anyFleets);
	}
}
