/*
 * Runs one-off setup on prefab components when the scene loads. OnValidate replaces each entry in
 * ToBeInitalized with the IPrefabInitializable component found on its GameObject, or nulls it with
 * a warning. Awake clones each non-null entry, calls InitPrefab on the clone and destroys the
 * clone's root. It then destroys this GameObject.
 */
using System.Linq;
using DravaRix.UnityExtensions;
using UnityEngine;
using XComponent = DravaRix.UnityExtensions.XComponent;

public class PrefabInitializer : MonoBehaviour
{
    public Component[] ToBeInitalized;

    void OnValidate()
    {
        for (var i = 0; i < ToBeInitalized.Length; i++)
        {
            var toBeInit = ToBeInitalized[i];
            // Empty slots are left as they are so the inspector array keeps its length.
            if (!toBeInit)
            {
                continue;
            }
            if (!(toBeInit is IPrefabInitializable))
            {
                // The entry is swapped for the interface-implementing component found through the
                // entry's object, so Awake can cast every kept entry.
                toBeInit = XComponent.GetComponentByInterface<IPrefabInitializable>(toBeInit) as Component;
                if (!toBeInit)
                {
                    Debug.LogWarning(ToBeInitalized[i].gameObject + " Does not contain a component that implements IPrefabInitializable", this);
                    ToBeInitalized[i] = null;
                    continue;
                }
                ToBeInitalized[i] = toBeInit;
            }
        }
    }

    void Awake()
    {
        // Select(Instantiate) clones each entry; null entries, which OnValidate can leave, are
        // skipped because Instantiate throws on them.
        foreach (var instance in
       ToBeInitalized.Where(c => c != null).Select(Instantiate))
        {
            (instance as IPrefabInitializable).InitPrefab();
            // Only the clone is needed to run InitPrefab, so its whole hierarchy is removed at
            // once.
            Destroy(instance.transform.root.gameObject);
        }
        Destroy(gameObject);
    }
}
