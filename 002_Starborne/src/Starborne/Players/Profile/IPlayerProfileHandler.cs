/*
 * Reads a player profile by short id and writes an update back.
 */
namespace Starborne.Players.Profile
{
	public interface IPlayerProfileHandler
	{
		PlayerProfile  GetProfile(short playerId);
		void           UpdateProfile(PlayerProfile update);
	}
}
