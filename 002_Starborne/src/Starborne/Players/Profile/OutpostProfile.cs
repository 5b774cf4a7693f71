/*
 * Keeps statistics for one outpost type on top of EntityProfile. Upgrade, downgrade, recycle and
 * repair counts are stored as short, and discovery, attack and defense counts as int. The Add
 * methods ignore a non-positive n and set Updated. Update merges only from another OutpostProfile
 * of the same OutpostType; it calls the base merge first, then raises each counter here to other's
 * value when that is larger.
 */
using MongoDB.Bson.Serialization.Attributes;
using Prosper;
using Prosper.Entities.Outposts;

namespace Starborne.Players.Profile
{
	/// ------------------------------
	///// Outpost Stats
	/// ------------------------------
	public class OutpostProfile : EntityProfile
	{
		/// <summary>
		/// Stored as _t and compared in Update, so profiles for different outpost types never merge
		/// into each other.
		/// </summary>
		[BsonElement("_t")]
		public OutpostType Type { get; set; }

		[BsonElement("ug")]
		[BsonIgnoreIfDefault]
		public short Upgraded { get; set; }
		[BsonElement("dg")]
		[BsonIgnoreIfDefault]
		public short Downgraded { get; set; }
		[BsonElement("rc")]
		[BsonIgnoreIfDefault]
		public short Recycled { get; set; }

		[BsonElement("rp")]
		[BsonIgnoreIfDefault]
		public short Repaired { get; set; }

		[BsonElement("dc")]
		[BsonIgnoreIfDefault]
		public int Discovered { get; set; }

		[BsonElement("at")]
		[BsonIgnoreIfDefault]
		public int Attacked { get; set; }
		[BsonElement("df")]
		[BsonIgnoreIfDefault]
		public int Defended { get; set; }


		/// <summary>
		/// n is cast to short before it is added, to match the short counters.
		/// </summary>
		public void AddUpgraded(int n = 1) { if (n > 0) { Upgraded += (short)n; Updated = true; } }
		public void AddDowngraded(int n = 1) { if (n > 0) { Downgraded += (short)n; Updated = true; } }
		public void AddRecycled(int n = 1) { if (n > 0) { Recycled += (short)n; Updated = true; } }
		public void AddDiscovered(int n = 1) { if (n > 0) { Discovered += n; Updated = true; } }
		public void AddAttacked(int n = 1) { if (n > 0) { Attacked += n; Updated = true; } }
		public void AddDefended(int n = 1) { if (n > 0) { Defended += n; Updated = true; } }
		public void AddRepaired(int n = 0) { if (n > 0) { Repaired += (short)n; Updated = true; } }

		/// <summary>
		/// A null, a profile of another class or a different Type leaves everything unchanged, base
		/// counters included, because base.Update runs only inside the check.
		/// </summary>
		public override void Update(EntityProfile other)
		{
			var cast = other as OutpostProfile;
			if (cast != null && cast.Type == Type)
			{
				base.Update(other);

				if (Upgraded < cast.Upgraded) Upgraded = cast.Upgraded;
				if (Downgraded < cast.Downgraded) Downgraded = cast.Downgraded;
				if (Recycled < cast.Recycled) Recycled = cast.Recycled;
				if (Repaired < cast.Repaired) Repaired = cast.Repaired;

				if (Discovered < cast.Discovered) Discovered = cast.Discovered;
				if (Attacked < cast.Attacked) Attacked = cast.Attacked;
				if (Defended < cast.Defended) Defended = cast.Defended;
			}

		}

	}
}
