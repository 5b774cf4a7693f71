/*
 * Stores maps as BSON .bytes files in a Map folder under streaming assets. One fixed name is used
 * for the editor's working copy and another for the exported map.
 */
using System.IO;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using Prosper;
using Starborne.Commons.Board.Galaxy;
using UnityEngine;

namespace Assets.Code.MapEditor
{
    // Manages whole-map interactions, save/load + export
    public static class MapManager
    {
        public const string EDITOR_MAP = "MapInProgress";
        public const string FINAL_MAP = "Map";

        public static Map GetMap()
        {
            var path = Path
                .Combine(Application.streamingAssetsPath,
                    "Map", $"{EDITOR_MAP}.bytes");
            try
            {
                var data = File.ReadAllBytes(path);
                var map = BsonSerializer.Deserialize<Map>(data);
                map.Initialize();
                return map;
            }
            catch (IOException)
            {
                Debug.LogFormat("File not found. Not matter... @ {0}", path);
                return new Map();
            }
        }

        public static void SetMap(Map map) => Save(map, EDITOR_MAP);

        public static void ExportMap(Map map) => Save(map, FINAL_MAP);

        public static void Save(Map map, string name)
        {
            var data = map.ToBson();

            var path = Path
                .Combine(Application.streamingAssetsPath, "Map");

            // WriteAllBytes does not create folders, so the folder is made first; the write then
            // overwrites any earlier file of the same name.
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);

            path = Path.Combine(path, $"{name}.bytes");

            File.WriteAllBytes(path, data);
        }
    }
}
