/*
 * Loads the galaxy map: reads a file's bytes, deserializes them as a BSON Map, initializes the map
 * and hands it to BoardManager.
 */
using System.IO;
using MongoDB.Bson.Serialization;
using Starborne.Commons.Board;
using Starborne.Commons.Board.Galaxy;
using UnityEngine;

namespace Assets.Code.ClientModel.Handlers
{
    public static class MapLoader
    {
        /// <summary>
        /// The default map ships in StreamingAssets as BSON, at Map/Map.bytes.
        /// </summary>
        public static void Load()
        {
            var mapPath = Path.Combine(Application.streamingAssetsPath, "Map", "Map.bytes");
            Load(mapPath);
        }

        public static void Load(string mapPath)
        {
            var map = BsonSerializer.Deserialize<Map>(File.ReadAllBytes(mapPath));
            // Initialize runs before SetMap, so the board only ever receives a prepared map.
            map.Initialize();
            BoardManager.SetMap(map);
        }
    }
}
