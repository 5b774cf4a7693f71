/*
 * Keeps card statistics in a three-level tree: CardUsageProfile maps each CardType to a
 * CardTypeProfile, which maps each CardRarity to a CardProfile holding received, assembled,
 * disassembled and used counters. Counters only grow, through Add methods that ignore a
 * non-positive n and set an Updated flag. HasUpdates reads and clears those flags all the way down
 * the tree. Update merges another profile by keeping the larger value of each counter and adopting
 * entries this one lacks. MongoDB BSON attributes map members to short element names and store the
 * dictionaries as arrays of key/value arrays.
 */
using System.Collections.Generic;
using System.Linq;
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Bson.Serialization.Options;
using Prosper.Attributes.Cards;

namespace Starborne.Players.Profile
{
	/// ------------------------------
	///// Upgradable(Cards) Stats
	/// ------------------------------
	public class CardUsageProfile
	{
		/// <summary>
		/// Set by the AddPrestige methods and cleared by HasUpdates; BsonIgnore keeps it out of the
		/// stored document.
		/// </summary>
		[BsonIgnore]
		public bool Updated;


		[BsonElement("pr")]
		[BsonIgnoreIfDefault]
		public int PrestigeRecieved { get; set; }
		[BsonElement("ps")]
		[BsonIgnoreIfDefault]
		public int PrestigeSpent { get; set; }

		/// <summary>
		/// ArrayOfArrays writes each entry as a two-element [CardType, profile] array instead of as
		/// a named document field.
		/// </summary>
		[BsonElement("c")]
		[BsonDictionaryOptions(DictionaryRepresentation.ArrayOfArrays)]
		[BsonIgnoreIfNull]
		public Dictionary<CardType, CardTypeProfile> Statistics { get; set; }


		/// <summary>
		/// Starting with an empty dictionary lets Update, the Total methods and ForceGetProfile use
		/// Statistics without a null check.
		/// </summary>
		public CardUsageProfile() { Statistics = new Dictionary<CardType, CardTypeProfile>(); }

		/// <summary>
		/// An n of zero or less changes nothing and leaves Updated unset.
		/// </summary>
		public void AddPrestigeRecieved(int n = 1) { if (n > 0) { PrestigeRecieved += n; Updated = true; } }
		public void AddPrestigeSpent(int n = 1) { if (n > 0) { PrestigeSpent += n; Updated = true; } }

		/// <summary>
		/// Merges by maximum, so 3 here and 5 in other gives 5, and a smaller value in other never
		/// lowers this one. Types missing here take other's profile object; types present on both
		/// sides merge rarity by rarity.
		/// </summary>
		public void Update(CardUsageProfile other)
		{
			if (other != null)
			{
				if (PrestigeRecieved < other.PrestigeRecieved) PrestigeRecieved = other.PrestigeRecieved;
				if (PrestigeSpent < other.PrestigeSpent) PrestigeSpent = other.PrestigeSpent;

				if (other.Statistics != null)
				{
					foreach (var kvp in other.Statistics)
					{
						if (!Statistics.ContainsKey(kvp.Key)) Statistics.Add(kvp.Key, kvp.Value);
						else Statistics[kvp.Key].Update(kvp.Value);
					}
				}
			}
		}

		public int TotalRecieved()
		{
			// An empty dictionary returns 0 at once; otherwise each Total method sums the matching
			// CardTypeProfile totals over every type.
			if (Statistics.Count == 0) return 0;
			return Statistics.Sum(r => r.Value.TotalRecieved());
		}
		public int TotalAssembled()
		{
			if (Statistics.Count == 0) return 0;
			return Statistics.Sum(r => r.Value.TotalAssembled());
		}
		public int TotalDisassembled()
		{
			if (Statistics.Count == 0) return 0;
			return Statistics.Sum(r => r.Value.TotalDisassembled());
		}
		public int TotalUsed()
		{
			if (Statistics.Count == 0) return 0;
			return Statistics.Sum(r => r.Value.TotalUsed());
		}

		/// <summary>
		/// Returns null when the type has no entry, while ForceGetProfile creates one instead.
		/// </summary>
		public CardTypeProfile GetTypeProfile(CardType type)
		{
			return Statistics.ContainsKey(type) ? Statistics[type] : null;
		}

		/// <summary>
		/// Adds an empty CardTypeProfile tagged with the type so callers can record into it at
		/// once; creating the entry does not set Updated.
		/// </summary>
		public CardTypeProfile ForceGetProfile(CardType type)
		{
			if (!Statistics.ContainsKey(type)) Statistics.Add(type, new CardTypeProfile { Type = type });
			return Statistics[type];
		}

		/// <summary>
		/// Reads and clears the flags. The loop visits every type without stopping early, so every
		/// nested CardProfile flag is reset too, and a second call returns false until something
		/// new is added.
		/// </summary>
		public bool HasUpdates()
		{
			var b = Updated;
			foreach (var p in Statistics) if (p.Value.HasUpdates()) b = true;
			Updated = false;
			return b;
		}
	}

	/// <summary>
	/// Per-type node keyed by rarity; its totals sum the raw counters of each CardProfile, so Used
	/// values of 2 and 3 across two rarities give TotalUsed 5.
	/// </summary>
	public class CardTypeProfile
	{
		[BsonElement("_t")]
		public CardType Type { get; set; }

		[BsonElement("c")]
		[BsonDictionaryOptions(DictionaryRepresentation.ArrayOfArrays)]
		[BsonIgnoreIfNull]
		public Dictionary<CardRarity, CardProfile> Statistics { get; set; }


		public CardTypeProfile() { Statistics = new Dictionary<CardRarity, CardProfile>(); }

		public int TotalRecieved()
		{
			if (Statistics.Count == 0) return 0;
			return Statistics.Sum(r => r.Value.Recieved);
		}
		public int TotalAssembled()
		{
			if (Statistics.Count == 0) return 0;
			return Statistics.Sum(r => r.Value.Assembled);
		}
		public int TotalDisassembled()
		{
			if (Statistics.Count == 0) return 0;
			return Statistics.Sum(r => r.Value.Disassembled);
		}
		public int TotalUsed()
		{
			if (Statistics.Count == 0) return 0;
			return Statistics.Sum(r => r.Value.Used);
		}

		public CardProfile GetProfile(CardRarity rarity)
		{
			return Statistics.ContainsKey(rarity) ? Statistics[rarity] : null;
		}
		/// <summary>
		/// The new CardProfile copies this Type, so each child records both its type and its
		/// rarity.
		/// </summary>
		public CardProfile ForceGetProfile(CardRarity rarity)
		{
			if (!Statistics.ContainsKey(rarity)) Statistics.Add(rarity, new CardProfile { Type = Type, Rarity = rarity });
			return Statistics[rarity];
		}

		/// <summary>
		/// Same merge as CardUsageProfile.Update, one level down: missing rarities are adopted, and
		/// present ones take the larger counters.
		/// </summary>
		public void Update(CardTypeProfile other)
		{
			if (other != null)
			{
				foreach (var kvp in other.Statistics)
				{
					if (!Statistics.ContainsKey(kvp.Key)) Statistics.Add(kvp.Key, kvp.Value);
					else Statistics[kvp.Key].Update(kvp.Value);
				}
			}
		}

		/// <summary>
		/// Has no flag of its own and returns true when any rarity was updated; it checks every
		/// child, so each child's flag is cleared.
		/// </summary>
		public bool HasUpdates()
		{
			var b = false;
			foreach (var p in Statistics) if (p.Value.HasUpdates()) b = true;
			return b;
		}

	}

	/// <summary>
	/// Leaf counters for one type and rarity, held as public fields, with the same read-and-clear
	/// Updated flag as its parents.
	/// </summary>
	public class CardProfile
	{
		[BsonElement("_t")]
		public CardType Type;

		[BsonElement("_r")]
		public CardRarity Rarity;

		/// <summary>
		/// BsonIgnoreIfDefault leaves zero counters out of the stored document.
		/// </summary>
		[BsonElement("r")]
		[BsonIgnoreIfDefault]
		public int Recieved;

		[BsonElement("a")]
		[BsonIgnoreIfDefault]
		public int Assembled;

		[BsonElement("d")]
		[BsonIgnoreIfDefault]
		public int Disassembled;

		[BsonElement("u")]
		[BsonIgnoreIfDefault]
		public int Used;

		[BsonIgnore]
		public bool Updated;

		/// <summary>
		/// Raises each counter to other's value when that is larger, and leaves Updated untouched.
		/// </summary>
		public void Update(CardProfile other)
		{
			if (other != null)
			{
				if (Recieved < other.Recieved) Recieved = other.Recieved;
				if (Assembled < other.Assembled) Assembled = other.Assembled;
				if (Disassembled < other.Disassembled) Disassembled = other.Disassembled;
				if (Used < other.Used) Used = other.Used;
			}
		}

		/// <summary>
		/// Returns the flag and resets it, so only the first call after an Add reports true.
		/// </summary>
		public bool HasUpdates()
		{
			var b = Updated;
			Updated = false;
			return b;
		}

		public void AddRecieved(int n = 1) { if (n > 0) { Recieved += n; Updated = true; } }
		public void AddAssembled(int n = 1) { if (n > 0) { Assembled += n; Updated = true; } }
		public void AddDisassembled(int n = 1) { if (n > 0) { Disassembled += n; Updated = true; } }
		public void AddUsed(int n = 1) { if (n > 0) { Used += n; Updated = true; } }
	}

}
