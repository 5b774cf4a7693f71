/*
 * Places the map editor's celestial objects on the board and takes them back, and answers
 * celestial prefab lookups for CelestialPrefabManager once Awake has registered it. A content type
 * picks a prefab set by its kind and a prefab by its id, with the empty map object for other
 * kinds. Make reuses a parked object from the pool named after its prefab or creates one, and
 * Unmake deactivates an object and parks it under its own name.
 */
using System.Collections.Generic;
using Assets.Code.Components.Interface.ScriptableObjects;
using DravaRix;
using Prosper.Board;
using Starborne.Commons.Board.Galaxy;
using UnityEngine;

namespace Assets.Code.MapEditor
{
    /// <summary>
    /// The map editor's celestial prefabs: it places the object of a body's content at the body's
    /// cell and takes it back, reusing taken-back objects of the same prefab. It is also the
    /// prefab handler of CelestialPrefabManager in the editor scene.
    /// </summary>
    public class CelestialPrefabHandler : SingletonMonoBehaviour<CelestialPrefabHandler>, ICelestialPrefabHandler
    {
        public MapPrefabs StarPrefabs, PlanetPrefabs, MoonPrefabs, ResourcePrefabs;
        public GameObject EmptyMapObjectPrefab;

        private readonly Dictionary<string, Stack<GameObject>> _pools = new Dictionary<string, Stack<GameObject>>();

        protected void Awake()
        {
            // CelestialPrefabManager forwards to whichever handler was assigned last, so this
            // object answers its lookups from Awake on.
            CelestialPrefabManager.AssignHandler(this);
        }

        public GameObject GetPrefab(CellContentType type)
        {
            switch (type.Type)
            {
                case ContentType.Planet:
                    return PlanetPrefabs.Get(type.Id);
                case ContentType.Field:
                    return ResourcePrefabs.Get(type.Id);
                case ContentType.Moon:
                    return MoonPrefabs.Get(type.Id);
                case ContentType.Star:
                    return StarPrefabs.Get(type.Id);
                // Other kinds get the empty map object rather than null, so Make still has a
                // prefab name to pool under.
                default:
                    return EmptyMapObjectPrefab;
            }
        }

        public IEnumerable<Prefab> GetPrefabs(ContentType type)
        {
            switch (type)
            {
                case ContentType.Planet:
                    return PlanetPrefabs.Prefabs;
                case ContentType.Field:
                    return ResourcePrefabs.Prefabs;
                case ContentType.Moon:
                    return MoonPrefabs.Prefabs;
                case ContentType.Star:
                    return StarPrefabs.Prefabs;
                default:
                    // An empty sequence rather than null lets callers enumerate the result for any
                    // kind.
                    return EmptySequence.Of<Prefab>();
            }
        }

        /// <summary>
        /// The object is named after its prefab, so Unmake knows which pool it goes back to.
        /// </summary>
        public GameObject Make(ABody body, Transform container)
        {
            var prefab = GetPrefab(body.ContentType);

            Stack<GameObject> pool;
            GameObject entry;
            // Pools are keyed by prefab name, so prefabs sharing a name share one pool.
            if (_pools.TryGetValue(prefab.name, out pool) && pool.Count > 0)
            {
                entry = pool.Pop();
                entry.transform.SetParent(container);
                entry.SetActive(true);
            }
            else
            {
                entry = Instantiate(prefab, container);
                entry.name = prefab.name;
            }

            // Position is set after parenting, so a reused object ends at the body's position
            // whatever the container's transform.
            entry.transform.position = body.Position.ToVector3();
            return entry;
        }

        public void Unmake(GameObject entry)
        {
            Stack<GameObject> pool;
            // Make only reads pools, so a name has no pool until its first object comes back here.
            if (!_pools.TryGetValue(entry.name, out pool))
            {
                pool = new Stack<GameObject>();
                _pools.Add(entry.name, pool);
            }

            entry.SetActive(false);
            pool.Push(entry);
        }
    }
}
