/*
 * Grants cards to the player given at construction, through that player's inventory.
 */
using Prosper.Attributes.Cards;

namespace Prosper.Attributes.RestrictionsConditions
{
    public class MercenaryReceiver: IProfitReceiver
    {
        private Player _player;

        public MercenaryReceiver(Player player)
        {
            _player = player;
        }

        public void Apply(int cardId, int count)
        {
            // The card is looked up by id here, so callers pass only an id and a count.
            var card = CardHandler.GetCardWithId(cardId);
            _player.Inventory.AddCard(card, count);
        }
    }
}
