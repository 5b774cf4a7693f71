/*
 * Routes profile reads and writes through one static handler; with no handler, GetProfile returns
 * a new PlayerProfile for the id and UpdateProfile does nothing.
 */
namespace Starborne.Players.Profile
{
	public static class PlayerProfileManager
	{
		private static IPlayerProfileHandler _handler;

		public static void AssignHandler(IPlayerProfileHandler handler) { _handler = handler; }
		/// <summary>
		/// Clears the handler only if the one passed in is still the one assigned.
		/// </summary>
		public static void ReleaseHandler(IPlayerProfileHandler handler) { if (_handler == handler) AssignHandler(null); }


		public static PlayerProfile GetProfile(short playerId)
		{
			if (_handler != null) return _handler.GetProfile(playerId);
			return new PlayerProfile(playerId);
		}
		public static void UpdateProfile(PlayerProfile update)
		{
			if (_handler != null) _handler.UpdateProfile(update);
		}

	}
}
