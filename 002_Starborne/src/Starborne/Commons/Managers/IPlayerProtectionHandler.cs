
/*
 * Turns a player's protection on or off and queries it, by short player id.
 */
namespace Starborne.Commons.Managers
{
    public interface IPlayerProtectionHandler
    {
	    void     UpdateProtection(short playerId, bool active);
	    bool     IsProtected(short playerId);
    }
}
