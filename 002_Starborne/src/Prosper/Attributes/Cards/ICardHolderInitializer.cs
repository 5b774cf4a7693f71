/*
 * Creates card holders for an attachment group with a given slot count, either empty or filled
 * with the given attached cards.
 */
using System.Collections.Generic;

namespace Prosper.Attributes.Cards
{
	public interface ICardHolderInitializer
	{
        ICardHolder GetNew(CardAttachmentGroup group,int slots);
        ICardHolder GetNew(CardAttachmentGroup group, int slots, IEnumerable<AttachedCard> cards);
	}
}
