using System;
using System.Collections.Generic;
using Prosper.Attributes.Effects;
using Prosper.Attributes.RestrictionsConditions;
using Starborne.Shared.Commons.Attributes.Cards.Slots;

namespace Prosper.Attributes.Cards
{
	/// <summary>
	/// A card as defined in the card rules file and kept by CardHandler. Players and slots refer to
	/// it by ID. Its effects apply to whatever holds it, its restrictions decide who may hold it,
	/// and Breakdown is what breaking it down gives (none when null).
	/// </summary>
	public class Card
	{
		public Card()
		{
			Effects = new List<Effect>();
			Restrictions = new List<IRestriction>();
			Traits = new List<string>();
		}

		public int ID { get; set; }
		public string Name { get; set; }
		public int ImageID { get; set; }

		public CardType Type { get; set; }
		public CardRarity Rarity { get; set; }
		public CardCategory Category { get; set; }
		public CardAttachmentGroup AttachmentGroup { get; set; }

		/// <summary>
		/// At most one copy of a unique card may be attached to one holder.
		/// </summary>
		public bool Unique { get; set; }

		public CardDuration Duration { get; set; }

		/// <summary>
		/// How long the card stays attached; zero means it does not expire.
		/// </summary>
		public TimeSpan DurationTime { get; set; }

		/// <summary>
		/// Prestige spent to craft the card.
		/// </summary>
		public int MineralCost { get; set; }

		/// <summary>
		/// The slots the card fits; null when the card fits none.
		/// </summary>
		public List<CardSlotIndex> AssignmentTypes { get; set; }

		public List<string> Traits { get; set; }
		public List<Effect> Effects { get; set; }
		public List<IRestriction> Restrictions { get; set; }
		public IProfitGiver Breakdown { get; set; }
	}
}
