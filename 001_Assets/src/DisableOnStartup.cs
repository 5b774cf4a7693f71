/*
 * Deactivates every object in ObjectsToDisable Delay seconds after Start, then removes this
 * component so it acts only once.
 */
using UnityEngine;
using Debug = UnityEngine.Debug;

public class DisableOnStartup : MonoBehaviour
{
    public float Delay;
    public GameObject[] ObjectsToDisable;

    private void Start()
    {
        Invoke("DisableObjs", Delay);
    }

    void DisableObjs()
    {
        foreach (var obj in ObjectsToDisable)
            obj.SetActive(false);

        Destroy(this);
    }
}
