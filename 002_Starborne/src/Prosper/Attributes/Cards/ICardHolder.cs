/*
 * Describes an object that holds cards in slots. The slot layout and the attached cards are both
 * keyed by CardSlotIndex, while GetCardInSlot, AddCard and RemoveCard take a plain int index.
 * IsValid and MeetsRequirements are checks a caller can run before AddCard, which returns an
 * AttachedCard, as RemoveCard does. Through IEffective a holder also exposes its effects.
 */
using System.Collections.Generic;
using Prosper.Attributes.Effects;
using Starborne.Shared.Commons.Attributes.Cards.Slots;

namespace Prosper.Attributes.Cards
{
	public interface ICardHolder : IEffective
	{
		Dictionary<CardSlotIndex, ICardSlot> SlotConfiguration { get; }
		Dictionary<CardSlotIndex, AttachedCard> AttachedCardsBySlot { get; }
		CardAttachmentGroup AttachmentGroup { get; }
		IEnumerable<AttachedCard> AttachedCards { get; }
		IEnumerable<AttachedCard> AttachedTimedCards { get; }
		IEnumerable<Card> AllCards { get; }
		AttachedCard GetCardInSlot(int slotIndexValue);
		bool IsValid(Card card, CardSlotIndex slotIndex);
		bool MeetsRequirements(Card card);
		AttachedCard AddCard(Card card, int index);
		AttachedCard RemoveCard(int index);
	}
}
