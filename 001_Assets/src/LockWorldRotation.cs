/*
 * Resets world rotation to identity every frame, cancelling any rotation inherited from parents.
 */
using UnityEngine;

public class LockWorldRotation : MonoBehaviour
{
    private Transform _transform;

    private void Start()
    {
        this._transform = this.GetComponent<Transform>();
    }

    private void Update()
    {
        this._transform.rotation = Quaternion.identity;
    }
}
