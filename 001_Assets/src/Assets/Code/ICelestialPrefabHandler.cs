using System.Collections.Generic;
using Assets.Code.Components.Interface.ScriptableObjects;
using Prosper.Board;
using UnityEngine;

namespace Assets.Code
{
    /// <summary>
    /// Gives the prefab that shows a kind of cell content (star, planet, moon, field).
    /// </summary>
    public interface ICelestialPrefabHandler
    {
        GameObject GetPrefab(CellContentType type);

        IEnumerable<Prefab> GetPrefabs(ContentType type);
    }
}
