// Part of the game-server stand-in: the claims on the map. Every station of the world claims its
// own hex and the hexes within its level around it, every trade post its own hex, for the
// commander whose it is; the join sends one claim per station and outpost, so cells have owners.
// ClaimDrop drops the player's claim on a hex held below a structure's strength, or takes a
// dropped claim up again, and tells the client (ClaimUpdated); the join's player carries the
// hexes dropped.
using System.Collections.Generic;
using System.Linq;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using Prosper;
using Prosper.Commons.Entities;
using Starborne.Commons.Networking;
using Starborne.Commons.Responses.Claims;

namespace GameServerStandIn
{
	public partial class World
	{
		/// <summary>
		/// What a station's claim gives each hex around it but its own.
		/// </summary>
		private const int StationClaimStrength = 10;

		private readonly List<HexIndex> _hexesDropped = new List<HexIndex>();

		/// <summary>
		/// The hexes the player has dropped its claim on.
		/// </summary>
		public IEnumerable<HexIndex> HexesDropped
		{
			get { return _hexesDropped; }
		}

		/// <summary>
		/// One claim per station and trade post of the world, as the client gets them.
		/// </summary>
		public ClaimProvider[] Claims()
		{
			var stations = StationIds.Select(id => NewClaim(NewStation(id).Position, PlayerId, LevelOf(id), StationClaimStrength))
				.Concat(_foreignStations.Values.Select(station => NewClaim(station.Position, station.OwnerId, 1, StationClaimStrength)));
			var posts = _tradePosts.Values.Select(post => NewClaim(post.Position, OwnerOf(post.StationId), 0, 0));
			return stations.Concat(posts).ToArray();
		}

		private short OwnerOf(int stationId)
		{
			ForeignStation foreign;
			return _foreignStations.TryGetValue(stationId, out foreign) ? foreign.OwnerId : PlayerId;
		}

		/// <summary>
		/// Read from a document, as the server's store gives it.
		/// </summary>
		private static ClaimProvider NewClaim(HexIndex origin, short ownerId, int radius, int strength)
		{
			var document = new BsonDocument
			{
				{ "o", HexIndex.Pack(origin) },
				{ "pId", (int)ownerId },
				{ "r", radius },
				{ "s", strength },
			};
			return BsonSerializer.Deserialize<ClaimProvider>(document);
		}

		/// <summary>
		/// Drops the player's claim on the hex, or takes a dropped one up again. A hex the player
		/// holds no claim on, or holds with a structure's strength, cannot be dropped.
		/// </summary>
		private Answer DropClaim(Dictionary<byte, object> parameters)
		{
			object value;
			parameters.TryGetValue((byte)ParameterCode.Hex, out value);
			var hex = value is HexIndex ? (HexIndex)value : HexIndex.Unknown;
			var dropped = !_hexesDropped.Contains(hex);
			if (dropped)
			{
				var strength = Claims().Where(claim => claim.OwnerId == PlayerId).Sum(claim => claim.ValueAt(hex));
				if (strength == 0 || strength >= ClaimProvider.STRUCTURE_CLAIM_VALUE)
				{
					return new Answer(OperationCode.ClaimDrop, ResponseCode.Failure, strength == 0 ? "No claim of yours on this hex." : "A structure's hex keeps its claim.");
				}
				_hexesDropped.Add(hex);
			}
			else
			{
				_hexesDropped.Remove(hex);
			}
			return new Answer(OperationCode.ClaimDrop)
				.Raise(new ClaimUpdatedResponse { Position = hex, PlayerId = PlayerId, IsDropped = dropped });
		}
	}
}
