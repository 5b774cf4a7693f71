using Assets.Code.Components.Interface;

namespace Prosper.Messages
{
	/// <summary>
	/// A short-lived message of the game: its kind, its text and the hexes it concerns, which the
	/// chat log turns into a go-to link (in a display mode when ForceMode is set).
	/// </summary>
	public class Notification
	{
		public NotificationType Type { get; private set; }

		public string Message { get; private set; }

		public HexIndex[] AffectedLocations { get; private set; }

		public bool ForceMode { get; set; }

		public DisplayModeType Mode { get; set; }

		/// <summary>
		/// Makes the notification for a message about the given hexes.
		/// </summary>
		public static Notification Notify(NotificationType type, string message, params HexIndex[] affectedLocations)
		{
			return new Notification
			{
				Type = type,
				Message = message,
				AffectedLocations = affectedLocations ?? new HexIndex[0],
				Mode = DisplayModeType.StandardMode
			};
		}
	}
}
