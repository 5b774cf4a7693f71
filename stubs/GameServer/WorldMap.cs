// Part of the game-server stand-in: the map it serves, the one the client ships
// (StreamingAssets/Map/Map.bytes). The server's zones are the map's starting zones, each with room
// for as many commanders as its sectors' starting systems have starting locations, and a new
// commander's capital stands on the first starting location of the zone picked.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MongoDB.Bson.Serialization;
using Prosper;
using Starborne.Commons.Board.Galaxy;
using Prosper.Commons;

namespace GameServerStandIn
{
	public partial class World
	{
		private Map _map;

		/// <summary>
		/// The map file; by default the one shipped with the client.
		/// </summary>
		public string MapPath { get; set; } = Path.Combine(UnityEngine.Application.streamingAssetsPath, "Map", "Map.bytes");

		private Map Map
		{
			get { return _map ?? (_map = BsonSerializer.Deserialize<Map>(File.ReadAllBytes(MapPath))); }
		}

		private ZoneInfo[] MapZones()
		{
			return Map.Zones
				.Select(zone => new ZoneInfo { ZoneId = zone.ID, Name = zone.Name, PlayerCount = HasPlayer && ZoneId == zone.ID ? 1 : 0, PlayerCapacity = StartingLocations(zone.ID).Count() })
				.ToArray();
		}

		/// <summary>
		/// The starting locations of the zone's starting systems, its sectors in their zone order.
		/// </summary>
		private IEnumerable<HexIndex> StartingLocations(int zoneId)
		{
			return Map.Sectors.Where(sector => sector.ZoneId == zoneId).OrderBy(sector => sector.ZoneOrder)
				.SelectMany(sector => Map.Systems.Values.Where(system => system.SectorId == sector.ID && system.Type == SystemType.StartingSystem).OrderBy(system => system.ID))
				.SelectMany(system => system.GetStartingLocations())
				.Select(location => location.Position);
		}
	}
}
