using System.Collections.Generic;
using System.Linq;
using Prosper.Attributes.Cards;
using Prosper.Attributes.Effects;
using Prosper.Attributes.RestrictionsConditions;
using Starborne.Shared.Commons.Attributes.Cards.Slots;

namespace Starborne.Commons.Attributes.Cards
{
    /// <summary>
    ///   ICardHolder Interface adds the capacity to hold cards, and retrieve various card holder information with these cards.
    /// </summary>
    public abstract class ACardContainer : ICardHolder, IEffective
    {
        /// <summary>
        ///   The RestrictionSolver used to identify the card limitations
        /// </summary>
        public abstract IRestrictionSolver RestrictionSolver { get; }

        /// <summary>
        ///   Get the card slot configuration for this owner.
        /// </summary>
        public abstract Dictionary<CardSlotIndex, ICardSlot> SlotConfiguration { get; }

        /// <summary>
        ///   The cards attached to this owner, by slot.
        /// </summary>
        public abstract Dictionary<CardSlotIndex, AttachedCard> AttachedCardsBySlot { get; }

        /// <summary>
        ///   The attachment group of this owner.
        /// </summary>
        public abstract CardAttachmentGroup AttachmentGroup { get; }

        /// <summary>
        ///   Returns a list of general card cardSlots.
        /// </summary>
        public IEnumerable<ICardSlot> GeneralCardSlots
        {
            // Only permanent and timed slots count as general; any other slot kind in the
            // configuration, such as station module slots, is left out of this list and of
            // GeneralSlotCount.
            get { return SlotConfiguration.Values.Where(slotConfig => slotConfig is PermanentSlot || slotConfig is TimedSlot); }
        }

        /// <summary>
        ///   The number of general card cardSlots.
        /// </summary>
        public int GeneralSlotCount
        {
            // Re-filters the slot configuration on every read, so the count follows whatever
            // SlotConfiguration returns at that moment.
            get { return GeneralCardSlots.Count(); }
        }

        /// <summary>
        ///   Gets the card attached to the specified slot
        /// </summary>
        /// <param name="slotIndex"> The index of the cgard slot. </param>
        /// <returns> Returns the Attached Card or Null </returns>
        public AttachedCard GetCardInSlot(CardSlotIndex slotIndex)
        {
            // An empty slot yields null rather than throwing, so callers must check the result.
            return AttachedCardsBySlot.ContainsKey(slotIndex) ? AttachedCardsBySlot[slotIndex] : null;
        }

        public AttachedCard GetCardInSlot(int slotIndexValue)
        {
            // The integer is cast without range checking; a value that names no slot simply finds
            // nothing and returns null.
            return GetCardInSlot((CardSlotIndex) slotIndexValue);
        }

        /// <summary>
        ///   Returns true if the given card can be placed in the given cargo cardSlot.  Return false if the cardSlot does not exist.
        /// </summary>
        /// <param name="card"> The card that will be placed in the cargo cardSlot. </param>
        /// <param name="slotIndexValue"> The card cargo cardSlot index to check the card against. </param>
        /// <returns> Returns true if the validation succeeded </returns>
        public bool IsSlotValid(Card card, int slotIndexValue)
        {
            return IsSlotValid(card, (CardSlotIndex) slotIndexValue);
        }

        public ICardSlot GetSlotConfig(CardSlotIndex slotIndex)
        {
            // Returns null for an index missing from the configuration, in the same way
            // GetCardInSlot does for an empty slot.
            return !SlotConfiguration.ContainsKey(slotIndex) ? null : SlotConfiguration[slotIndex];
        }

        /// <summary>
        ///   Returns true if the given card can be placed in the given cargo cardSlot.  Return false if the cardSlot does not exist.
        /// </summary>
        /// <param name="card"> The card that will be placed in the cargo cardSlot. </param>
        /// <param name="slotIndex"> The card cargo cardSlot index to check the card against. </param>
        /// <returns> Returns true if the validation succeeded </returns>
        public bool IsSlotValid(Card card, CardSlotIndex slotIndex)
        {
            if (!SlotConfiguration.ContainsKey(slotIndex))
            {
                return false;
            }
            // The slot's own Allows decides the card's fit; this method does not look at
            // occupancy, uniqueness or restrictions.
            return SlotConfiguration[slotIndex].Allows(card);
        }

        /// <summary>
        ///   Returns true if the given index is a valid card cargo slot, and if the given card can be added to the given slot (validation)
        /// </summary>
        /// <param name="card"> The card that will be placed in the cargo slot. </param>
        /// <param name="slotIndexValue"> The card cargo slot index to check the card against. </param>
        /// <returns> Returns true if the card is considered valid for this slot. </returns>
        public bool IsValid(Card card, int slotIndexValue)
        {
            return IsValid(card, (CardSlotIndex) slotIndexValue);
        }

        /// <summary>
        ///   Returns true if the given index is a valid card cargo slot, and if the given card can be added to the given slot (validation)
        /// </summary>
        /// <param name="card"> The card that will be placed in the cargo slot. </param>
        /// <param name="slotIndex"> The card cargo slot index to check the card against. </param>
        /// <returns> Returns true if the card is considered valid for this slot. </returns>
        public bool IsValid(Card card, CardSlotIndex slotIndex)
        {
            // The null check must come first, because IsSlotValid and MeetsRequirements both
            // dereference the card.
            if (card == null)
            {
                return false;
            }

            if (!IsSlotValid(card, slotIndex))
            {
                return false;
            }

            if (!MeetsRequirements(card))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        ///   Check whether this vessel meets the requirements for the passed Card.
        /// </summary>
        /// <param name="card"> The card to check. </param>
        /// <returns> Returns true if the requirements are met, false if not (or if the card is null) </returns>
        public bool MeetsRequirements(Card card)
        {
            // Uniqueness is compared by card ID against every card already attached, so a unique
            // card already in any slot blocks a second copy. A null card throws here rather than
            // returning false.
            if (card.Unique)
            {
                foreach (Card attachedCard in AllCards)
                {
                    if (attachedCard.ID == card.ID)
                    {
                        return false;
                    }
                }
            }

            // With no restriction solver, card restrictions are skipped entirely and only the
            // uniqueness rule applies.
            if (RestrictionSolver != null)
            {
                foreach (IRestriction restriction in card.Restrictions)
                {
                    if (!restriction.IsValid(RestrictionSolver))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        ///   Returns true if the attached card is perfectly valid.
        /// </summary>
        public bool IsValid(AttachedCard attachedCard)
        {
            return IsValid(attachedCard, RestrictionSolver);
        }

        /// <summary>
        ///   Returns true if the attached card is perfectly valid.
        /// </summary>
        public bool IsValid(AttachedCard attachedCard, IRestrictionSolver resolver)
        {
            if (attachedCard == null)
            {
                return false;
            }

            // Expiry is checked before anything else about the card, so an expired card is invalid
            // even if its slot and restrictions still fit.
            if (attachedCard.HasExpired)
            {
                return false;
            }


            Card card = attachedCard.Card;

            if (!IsSlotValid(card, attachedCard.Index))
            {
                return false;
            }

            if (card.Unique)
            {
                foreach (AttachedCard other in AttachedCards)
                {
                    // The reference comparison stops the attached card from counting as its own
                    // duplicate, because it is already in AttachedCards.
                    if (other != attachedCard && other.CardId == attachedCard.CardId)
                    {
                        return false;
                    }
                }
            }

            // Unlike MeetsRequirements, there is no null guard on the resolver here, so a
            // container whose RestrictionSolver is null must pass a resolver explicitly.
            foreach (IRestriction restriction in card.Restrictions)
            {
                if (!restriction.IsValid(resolver))
                {
                    return false;
                }
            }

            return true;
        }

        public IEnumerable<AttachedCard> AttachedCards
        {
            get { return AttachedCardsBySlot.Values; }
        }

        public IEnumerable<AttachedCard> AttachedTimedCards
        {
            // Entries whose Card resolves to null are skipped so that the Duration check cannot
            // throw.
            get { return AttachedCards.Where(card => card.Card != null && card.Card.Duration == CardDuration.Timed); }
        }

        /// <summary>
        ///   A list of all cards contained in this container.
        /// </summary>
        public virtual IEnumerable<Card> AllCards
        {
            get
            {
                List<Card> cards = new List<Card>();
                // Null entries and attached cards whose Card is null are dropped. A new list is
                // built on every call.
                cards.AddRange(AttachedCards.Where(x => x?.Card != null).Select(x => x.Card));
                return cards;
            }
        }

        /// <summary>
        ///   Add the given card to the given slot index.  Throws an exception if the card is not compatible with the given slot.
        /// </summary>
        /// <param name="card"> The card to add to the given slot. </param>
        /// <param name="slotIndexValue"> The slot to add the card to </param>
        /// <returns> The attached card entry if the assignment was sucessful </returns>
        public AttachedCard AddCard(Card card, int slotIndexValue)
        {
            return AddCard(card, (CardSlotIndex) slotIndexValue);
        }

        /// <summary>
        ///   Add the given card to the given slot index.  Throws an exception if the card is not compatible with the given slot.
        /// </summary>
        /// <param name="card"> The card to add to the given slot. </param>
        /// <param name="slotIndex"> The slot to add the card to </param>
        /// <returns> The attached card entry if the assignment was sucessful </returns>
        public AttachedCard AddCard(Card card, CardSlotIndex slotIndex)
        {
            // The slot fit is checked before occupancy. Uniqueness and restrictions are not
            // checked here; callers wanting full validation should use IsValid first.
            if (!IsSlotValid(card, slotIndex))
            {
                throw new System.ArgumentException("Can't add card; Slot is invalid for this card.");
            }
            if (AttachedCardsBySlot.ContainsKey(slotIndex))
            {
                throw new System.ArgumentException("Can't add card; slot is occupied");
            }

            // The stored entry keeps only the card's ID, duration and slot index, not the Card
            // object itself.
            AttachedCard attachedCard = new AttachedCard(card.ID, card.DurationTime, (int) slotIndex);
            AttachedCardsBySlot.Add(slotIndex, attachedCard);
            return attachedCard;
        }

        /// <summary>
        ///   Remove the card in the given slot index, and returns the removed card.  Throws an exception if the slot is not occupied.
        /// </summary>
        /// <param name="slotIndexValue"> The card slot to remove the card from </param>
        /// <returns> The card that was removed </returns>
        public AttachedCard RemoveCard(int slotIndexValue)
        {
            return RemoveCard((CardSlotIndex) slotIndexValue);
        }

        /// <summary>
        ///   Remove the card in the given slot index, and returns the removed card.  Throws an exception if the slot is not occupied.
        /// </summary>
        /// <param name="slotIndex"> The card slot to remove the card from </param>
        /// <returns> The card that was removed </returns>
        public AttachedCard RemoveCard(CardSlotIndex slotIndex)
        {
            if (!AttachedCardsBySlot.ContainsKey(slotIndex))
            {
                throw new System.ArgumentException("Can't remove card; slot is unoccupied");
            }

            // The entry is read before removal so that it can be returned to the caller.
            AttachedCard card = GetCardInSlot(slotIndex);
            AttachedCardsBySlot.Remove(slotIndex);
            return card;
        }

        /// <summary>
        ///   All effects of the cards contained in this container.
        /// </summary>
        public IEnumerable<Effect> AllEffects
        {
            // Flattens the effects of every attached card, so the same card in two slots
            // contributes its effects twice.
            get { return AllCards.SelectMany(x => x.Effects); }
        }
    }
}
