using UnityEngine;

namespace Assets.UI_Resources.UI_Scripts
{
    /// <summary>
    /// Places a copy of an interface prefab under a parent, keeping the prefab's own layout values
    /// and its name, by which panels are looked up.
    /// </summary>
    public static class UI_PrefabImporter
    {
        public static GameObject Import(GameObject prefab, Transform parent)
        {
            var instance = Object.Instantiate(prefab, parent, false);
            instance.name = prefab.name;
            return instance;
        }
    }
}
