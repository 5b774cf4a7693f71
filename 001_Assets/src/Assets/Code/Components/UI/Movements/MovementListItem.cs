/*
 * Shows one fleet movement as a list row. Display stores the movement, collects its fleets into a
 * Formation, and then fills in the type icon, the header text, the cargo panel, the cancel button
 * and a string of fleet icons that carry tooltips. After that, Update redraws the countdown and
 * the cancel button's visibility every frame while a movement is set. CancelMovement only sends a
 * cancel request to the server. The owning window's OnMovementCancelled callback removes the row
 * once the server accepts the request.
 */
using System;
using System.Linq;
using System.Text;
using Prosper;
using Starborne.Client.Assets.Code.Components.Network;
using Prosper.Board;
using DravaRix;
using Starborne.Commons;
using Starborne.Commons.Events;
using Starborne.Commons.Events.Movers;
using Starborne.Commons.Networking;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Assets.UI_Resources.UI_Scripts;
using Starborne.Commons.Entities.Caches;
using Starborne.Commons.GamePieces.Units;

namespace Assets.Code.Components.UI.Movements
{
	public partial class MovementListItem : MonoBehaviour
	{
		#region Variables
		[Separator("Header")]
		public TextMeshProUGUI MovementInfoText;
		public Image MovementTypeIcon;
		public TextMeshProUGUI TimeLeftText;
		public TextMeshProUGUI FleetCountText;

		[Separator("Movement Details")]
		public TextMeshProUGUI FleetInfoText;

		[Separator("Footer")]
		public TextMeshProUGUI CargoText;
		public GameObject CargoPanel;
		public Button CancelButton;
		public TextMeshProUGUI CacheText;
		public GameObject CachePanel;
		public GameObject ResourcePanel;
		/// <summary>
		/// Stays null until Display is called. Update and Display return early on null, but ID,
		/// IsCancellable and the private helpers read it without a check.
		/// </summary>
		private MovementEvent _movement;
		#endregion

		#region Public Methods

		/// <summary>
		/// MovementListWindow matches incoming removals and cancel responses to rows through this
		/// id.
		/// </summary>
		public int ID => _movement.Id;
		
		/// <summary>
		/// Filled with the movement-type phrase, the destination and the origin, giving for example
		/// "Attacking &lt;target&gt; from &lt;origin&gt;".
		/// </summary>
		private const string _infoText = "{0} {1} from {2}";


		/// <summary>
		/// Checked again on every read. Only the local player's own movements qualify, and only
		/// while the movement allows this player to cancel it at the current star time.
		/// </summary>
		public bool IsCancellable => _movement.GetOwner() == Player.Me && _movement.CanCancel(Player.Me.Id,StarTime.Now);

		/// <summary>
		/// Runs every frame so that the countdown ticks and the cancel button hides itself once
		/// cancelling is no longer allowed.
		/// </summary>
		public void Update()
		{
			if (_movement == null) {
				return;
			}
			TimeLeftText.text = SetTimeLeftText();
			CancelButton.gameObject.SetActive(IsCancellable);
		}
		
		/// <summary>
		/// Can be called again on the same row. Every field is rewritten from the new movement,
		/// except the fleet text, which is rebuilt only when there are fleets.
		/// </summary>
		public void Display(MovementEvent movement)
		{
			_movement = movement;
			if (_movement == null) {
				return;
			}
			Formation forms;
			// The mover is checked in this order: a formation mover with a formation, then a
			// simple mover's fleet list wrapped in a new Formation, and otherwise an empty
			// Formation. With an empty one, the fleet loop below does nothing.
			if (_movement.Mover is AFormationMover mover && mover.Formation != null) {
				forms = mover.Formation;
			} else if (_movement.Mover is SimpleMover simpleMover && simpleMover.Fleets != null) {
				forms = new Formation(simpleMover.Fleets);
			} else {
				forms = new Formation();
			}

			MovementTypeIcon.sprite = SingletonSerializedMonoBehaviour<UIImageHandler>.Instance.GetOperationSprite(movement.Type);
			// Setup header
			SetTextInfo(forms);

			// Setup Cargo
			if (_movement.Type != MovementType.Assault && _movement.Type != MovementType.Raid) {
				// The cargo panel is shown only to the owner. SetupCargo may hide it again when
				// nothing is carried. Assault and Raid movements never show cargo.
				CargoPanel.SetActive(_movement.GetOwner() == Player.Me);
				SetupCargo();
			} else {
				CargoPanel.SetActive(false);
			}

			CancelButton.gameObject.SetActive(IsCancellable);

			if (forms.Any()) {
				// The text is reset before the loop so that a repeated Display does not add to the
				// previous fleets. Entries are joined with two spaces.
				FleetInfoText.text = string.Empty;
				foreach (Fleet fl in forms) {
					FleetInfoText.text += SetupFleetListEntry(fl) + "  ";
				}
			}
		}

		/// <summary>
		/// IsCancellable is checked again so that a click after the cancel window has passed sends
		/// nothing. The request carries the movement id as MoveID.
		/// </summary>
		public void CancelMovement()
		{
			if (!IsCancellable) {
				return;
			}

			NetworkRelay.SendOperation(
				OperationCode.MovementCancel,
				new ParameterPair(ParameterCode.MoveID, _movement.Id)
			);
		}
		#endregion
		#region Private Methods

		private void SetTextInfo(Formation formation)
		{
			MovementInfoText.text = UI_Manager.Ternary(string.Format(
					_infoText,
					GetMovementTypeString(),
					GetToString(),
					GetFromString()
				)
			);

			TimeLeftText.text = SetTimeLeftText();
			// The speed is shown with up to two decimals, so 3.456 becomes "3.46" and 2 becomes
			// "2". Zero or a negative speed shows "??".
			var fleetCountString = "Speed: " + UI_Manager.Primary(_movement.Speed > 0 ? _movement.Speed.ToString("0.##") : "??") + " hex/h";
			FleetCountText.text = fleetCountString;
		}

		private string SetTimeLeftText()
		{
			var timeLeft = _movement.TimeLeft;
			// The days prefix is empty for zero days, "1 day " for one day and "3 days " for
			// three. TimeSpan.Hours stops at 23, so 1 day 2 h 5 m 9 s gives "1 day " followed by
			// "02:05:09" in monospace.
			string time = timeLeft.Days <= 0 ? string.Empty : timeLeft.Days.ToString("D") + " day" + (timeLeft.Days <= 1 ? " " : "s ");
			string realTime = $"{timeLeft.Hours:00}:{timeLeft.Minutes:00}:{timeLeft.Seconds:00}";
			return time + UI_Manager.Monospace(realTime,2.5f);
		}

		private string SetupFleetListEntry(Fleet fleet)
		{
			var sb = new StringBuilder();
			// fleet.Level is used directly as an index into ShortRanks, so it must lie inside that
			// array.
			sb.AppendLine("<b>" + GenericNames.ShortRanks[fleet.Level] + fleet.Name + "</b>");
			// The localisation key is "unit_name_" plus the fleet type, lowercased.
			sb.Append(fleet.Count).Append(" ").AppendLine(("unit_name_" + fleet.Type).ToLower().Loc());
			string fleetIcon = fleet.Type.GetShipTypeIcon();
			return fleetIcon.AddTooltip(sb.ToString());
		}

		/// <summary>
		/// Others' movements return at once, which leaves the panel as Display set it. Only the
		/// first cache's name is shown, even when several caches are carried.
		/// </summary>
		private void SetupCargo()
		{
			if (_movement.GetOwner() != Player.Me)
				return;
			Cargo cargo = GetCargo();
			CargoPanel.SetActive(cargo.HasResources || cargo.HasCaches);
			CachePanel.SetActive(cargo.HasCaches);
			ResourcePanel.SetActive(cargo.HasResources);

			if (cargo.HasResources) {
				CargoText.text = cargo.Resources.Mat();
			}
			if (cargo.HasCaches) {
				ACache cache = cargo.Caches.First();
				CacheText.text = $"{cache.Name}";
			}
		}

		/// <summary>
		/// The cargo the movement carries; a mover without a hold carries an empty one.
		/// </summary>
		private Cargo GetCargo()
		{
			return (_movement.Mover as ACargoMover)?.Cargo ?? new Cargo();
		}

		/// <summary>
		/// Solar Flare missions and fleet events show a fixed label in place of the origin cell's
		/// name.
		/// </summary>
		private string GetFromString()
		{
			string from = string.Empty;
			switch (_movement.Type) {
				case MovementType.CompleteStarMission:
					from = "Solar Flare";
					break;
				case MovementType.CompleteEvent:
					from = "Fleet Event";
					break;
				default:
					from = GetCellString(_movement.From);
					break;
			}
			return from.Secondary();
		}

		private string GetToString() => GetCellString(_movement.To).Secondary();

		/// <summary>
		/// For a cell with a structure, an outpost gives its type name split at capitals, and
		/// otherwise the station's name is used. Without a structure, an event gives its name
		/// localised for the local player, and otherwise the cell's own name is used.
		/// </summary>
		private static string GetCellString(HexIndex hex)
		{
			Cell cell = Cell.At(hex);
			string loc;
			if (cell.Structure != null) {
				loc = cell.HasOutpost ? cell.Outpost.Type.ToString().SplitCamelCase() : cell.Station.Name;
			} else {
				loc = cell.HasGameEvent ? cell.EventFor(Player.Me).LocalizeId.Loc() : cell.Name;
			}
			return loc;
		}

		/// <summary>
		/// For Assault and Raid, the owner sees a present-participle verb such as "Attacking".
		/// Others see the noun in the negative style followed by "on". Any type not listed, Return
		/// for example, reads "Returning to" for the owner and "In transit to" for others.
		/// </summary>
		private string GetMovementTypeString()
		{
			Cell cell = Cell.At(_movement.To);
			// if player involved
			bool isMe = _movement.GetOwner() == Player.Me;

			switch (_movement.Type) {
				case MovementType.Assault:
					return isMe ? "Attacking".Negative() : "<style=\"negative\">Attack</style> on";
				case MovementType.Raid:
					return isMe ? "Raiding".Negative() : "<style=\"negative\">Raid</style> on";
				case MovementType.Recon:
					return "Performing Recon on";
				case MovementType.BuildOutpost:
					// The mover is cast straight to BuildOutpost, so a build-outpost movement must
					// carry that mover type.
					return ("Building " + ((BuildOutpost) _movement.Mover).Blueprints.ToString().SplitCamelCase() + " at");
				case MovementType.UpgradeOutpost:
					// Reads the outpost on the destination cell, so an upgrade movement expects an
					// outpost there.
					return "Upgrading " + cell.Outpost.Type.ToString().SplitCamelCase() + " at";
				case MovementType.BuildStation:
					return ($"Building station at ");
				case MovementType.Freight:
					return ($"Transferring resources to");
				case MovementType.CompleteEvent:
					return ($"Scanning");
				case MovementType.Move:
				case MovementType.Explore:
				case MovementType.MoveDeployment:
				case MovementType.Stargate:
					return "In transit to";
				case MovementType.Sabotage:
					return ("Sabotaging ");
				default:
					return isMe ? "Returning to" : "In transit to";
			}
		}

		#endregion
	}
}
