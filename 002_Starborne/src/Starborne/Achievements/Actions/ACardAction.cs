namespace Starborne.Achievements.Actions {
	using Prosper.Attributes.Cards;

	/// <summary>
	/// The card is resolved from CardId on first access and then cached.
	/// </summary>
	public abstract class ACardAction : APlayerAction {
		public Card Card => _card ?? (_card = CardHandler.GetCardWithId(CardId));

		/// <summary>
		/// ID of the card.
		/// </summary>
		public int CardId { get; set; }

		Card _card;
	}
}
