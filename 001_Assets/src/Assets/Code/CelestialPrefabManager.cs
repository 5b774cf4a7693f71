using System.Collections.Generic;
using Assets.Code.Components.Interface.ScriptableObjects;
using Prosper.Board;
using UnityEngine;

namespace Assets.Code
{
    /// <summary>
    /// Static front to the celestial prefabs: the map generator assigns itself as the handler in
    /// Awake, and billboards and lighting ask it for the prefab of a cell's content.
    /// </summary>
    public static class CelestialPrefabManager
    {
        private static ICelestialPrefabHandler _handler;

        public static void AssignHandler(ICelestialPrefabHandler handler)
        {
            _handler = handler;
        }

        public static GameObject GetPrefab(CellContentType type)
        {
            return _handler.GetPrefab(type);
        }

        public static IEnumerable<Prefab> GetPrefabs(ContentType type)
        {
            return _handler.GetPrefabs(type);
        }
    }
}
