using System;
using MongoDB.Bson.Serialization.Attributes;
using Starborne.Commons;

namespace Prosper.Attributes.Cards
{
	/// <summary>
	/// A card placed in a slot of a station or fleet. It keeps the card id, the slot index, the
	/// card's duration and the time it was attached; the Card itself is looked up by id. A zero
	/// duration never expires.
	/// </summary>
	public class AttachedCard : AObject
	{
		[BsonElement("cId")]
		public int CardId { get; private set; }

		[BsonElement("i")]
		public int Index { get; private set; }

		[BsonElement("d")]
		public TimeSpan Duration { get; private set; }

		[BsonElement("at")]
		public DateTime DateAttached { get; private set; }

		[BsonConstructor]
		public AttachedCard()
		{
		}

		/// <summary>
		/// The card counts as attached from now.
		/// </summary>
		public AttachedCard(int cardId, TimeSpan duration, int index)
		{
			CardId = cardId;
			Duration = duration;
			Index = index;
			DateAttached = StarTime.Now;
		}

		[BsonIgnore]
		public Card Card
		{
			get { return CardHandler.GetCardWithId(CardId); }
		}

		private bool IsTimed
		{
			get { return Duration > TimeSpan.Zero; }
		}

		/// <summary>
		/// Expired from the moment the duration has fully passed; a card without duration never
		/// expires.
		/// </summary>
		[BsonIgnore]
		public bool HasExpired
		{
			get { return IsTimed && StarTime.Now >= DateAttached + Duration; }
		}

		/// <summary>
		/// Time left before expiry, never below zero; zero for a card without duration.
		/// </summary>
		[BsonIgnore]
		public TimeSpan Remaining
		{
			get
			{
				if (!IsTimed)
					return TimeSpan.Zero;
				var remaining = DateAttached + Duration - StarTime.Now;
				return remaining > TimeSpan.Zero ? remaining : TimeSpan.Zero;
			}
		}

		/// <summary>
		/// Share of the duration that has passed, from 0 to 1; 0 for a card without duration.
		/// </summary>
		[BsonIgnore]
		public double Progress
		{
			get
			{
				if (!IsTimed)
					return 0;
				return 1 - (double) Remaining.Ticks / Duration.Ticks;
			}
		}
	}
}
