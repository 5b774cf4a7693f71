/*
 * Accumulates resource statistics from DynamicResource amounts. It keeps running metal, gas and
 * crystal totals for spending, refunds, loot taken and losses, plus the largest single spend and
 * the largest single refund. Each record method adds the three amounts, cast to int, and sets
 * Updated; HasUpdates returns and clears that flag. Update merges another profile by keeping the
 * larger value of every field and compares the two Highest values by Total.
 */
using MongoDB.Bson.Serialization.Attributes;
using Prosper;

// ReSharper disable ConditionIsAlwaysTrueOrFalse
namespace Starborne.Players.Profile
{
	/// ------------------------------
	///// Resource Stats
	/// ------------------------------
	public class ResourceProfile
	{
		/// <summary>
		/// The Highest values hold the ExceptDeuterium form of the amount that was passed in, not
		/// the amount itself.
		/// </summary>
		[BsonElement("hs")]
		[BsonIgnoreIfDefault]
		public DynamicResource HighestSpent { get; set; }
		[BsonElement("hr")]
		[BsonIgnoreIfDefault]
		public DynamicResource HighestRefund { get; set; }

		// Spent
		[BsonElement("tm")]
		[BsonIgnoreIfDefault]
		public int TotalMetalSpent { get; set; }
		[BsonElement("tg")]
		[BsonIgnoreIfDefault]
		public int TotalGasSpent { get; set; }
		[BsonElement("tc")]
		[BsonIgnoreIfDefault]
		public int TotalCrystalSpent { get; set; }

		// Refund
		[BsonElement("rm")]
		[BsonIgnoreIfDefault]
		public int TotalMetalRefunded { get; set; }
		[BsonElement("rg")]
		[BsonIgnoreIfDefault]
		public int TotalGasRefunded { get; set; }
		[BsonElement("rc")]
		[BsonIgnoreIfDefault]
		public int TotalCrystalRefunded { get; set; }

		// Loot
		[BsonElement("ms")]
		[BsonIgnoreIfDefault]
		public int MetalStolen { get; set; }
		[BsonElement("gs")]
		[BsonIgnoreIfDefault]
		public int GasStolen { get; set; }
		[BsonElement("cs")]
		[BsonIgnoreIfDefault]
		public int CrystalStolen { get; set; }

		// Loss
		[BsonElement("ml")]
		[BsonIgnoreIfDefault]
		public int MetalLost { get; set; }
		[BsonElement("gl")]
		[BsonIgnoreIfDefault]
		public int GasLost { get; set; }
		[BsonElement("cl")]
		[BsonIgnoreIfDefault]
		public int CrystalLost { get; set; }


		/// <summary>
		/// Unlike the public field in the other profiles, this is a property, but it is used the
		/// same way, and BsonIgnore keeps it out of storage.
		/// </summary>
		[BsonIgnore]
		public bool Updated { get; set; }


		/// <summary>
		/// The largest spend is chosen by comparing ExceptDeuterium totals, so a stored total of
		/// 100 is replaced by a cost totalling 150; the per-resource totals grow on every call
		/// either way.
		/// </summary>
		public void ResourcesSpent(DynamicResource cost)
		{
			if (HighestSpent.ExceptDeuterium.Total < cost.ExceptDeuterium.Total) HighestSpent = cost.ExceptDeuterium;
			TotalMetalSpent += (int)cost.Metals;
			TotalGasSpent += (int)cost.Gases;
			TotalCrystalSpent += (int)cost.Crystals;

			Updated = true;
		}

		public void ResourcesRefunded(DynamicResource refund)
		{
			if (HighestRefund.Total < refund.ExceptDeuterium.Total) HighestRefund = refund.ExceptDeuterium;
			TotalMetalRefunded += (int)refund.Metals;
			TotalGasRefunded += (int)refund.Gases;
			TotalCrystalRefunded += (int)refund.Crystals;

			Updated = true;
		}

		/// <summary>
		/// Loot and losses only add to their totals; no largest single value is kept for them.
		/// </summary>
		public void ResourcesStolen(DynamicResource loot)
		{
			MetalStolen += (int)loot.Metals;
			GasStolen += (int)loot.Gases;
			CrystalStolen += (int)loot.Crystals;

			Updated = true;
		}

		public void ResourcesLost(DynamicResource loss)
		{
			MetalLost += (int)loss.Metals;
			GasLost += (int)loss.Gases;
			CrystalLost += (int)loss.Crystals;

			Updated = true;
		}

		/// <summary>
		/// The merge never lowers a value: each field becomes the larger of the two, so MetalLost
		/// of 40 here and 25 in other stays 40.
		/// </summary>
		public void Update(ResourceProfile other)
		{
			if (other != null)
			{
				if (HighestSpent.Total < other.HighestSpent.Total) HighestSpent = other.HighestSpent;
				if (HighestRefund.Total < other.HighestRefund.Total) HighestRefund = other.HighestRefund;

				if (TotalMetalSpent < other.TotalMetalSpent) TotalMetalSpent = other.TotalMetalSpent;
				if (TotalMetalRefunded < other.TotalMetalRefunded) TotalMetalRefunded = other.TotalMetalRefunded;

				if (TotalGasSpent < other.TotalGasSpent) TotalGasSpent = other.TotalGasSpent;
				if (TotalGasRefunded < other.TotalGasRefunded) TotalGasRefunded = other.TotalGasRefunded;

				if (TotalCrystalSpent < other.TotalCrystalSpent) TotalCrystalSpent = other.TotalCrystalSpent;
				if (TotalCrystalRefunded < other.TotalCrystalRefunded) TotalCrystalRefunded = other.TotalCrystalRefunded;

				if (MetalStolen < other.MetalStolen) MetalStolen = other.MetalStolen;
				if (MetalLost < other.MetalLost) MetalLost = other.MetalLost;

				if (GasStolen < other.GasStolen) GasStolen = other.GasStolen;
				if (GasLost < other.GasLost) GasLost = other.GasLost;

				if (CrystalStolen < other.CrystalStolen) CrystalStolen = other.CrystalStolen;
				if (CrystalLost < other.CrystalLost) CrystalLost = other.CrystalLost;
			}
		}

		/// <summary>
		/// Only the first call after a record method returns true.
		/// </summary>
		public bool HasUpdates()
		{
			var b = Updated;
			Updated = false;
			return b;
		}
	}
}
