/*
 * Adds a prestige amount to the Prestige of the player given at construction.
 */
namespace Prosper.Attributes.RestrictionsConditions
{
    public class PrestigeReceiver:IProfitReceiver
    {
        public Player _player;

        public PrestigeReceiver(Player player)
        {
            _player = player;
        }

        public void Apply(int prestigeToGive)
        {
            // A negative amount lowers Prestige.
            _player.Prestige += prestigeToGive;
        }
    }
}
