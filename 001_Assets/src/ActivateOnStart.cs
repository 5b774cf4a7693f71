/*
 * Sets its own GameObject's active state from StateOnStart once, at Start.
 */
using UnityEngine;

public class ActivateOnStart : MonoBehaviour
{
    public bool StateOnStart;

    private void Start()
    {
        gameObject.SetActive(this.StateOnStart);
    }
}
