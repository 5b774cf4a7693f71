/*
 * Each frame, moves this object to where the mouse ray hits the horizontal plane at height zero,
 * snapped down to whole units when DiscreteMove is set.
 */
using UnityEngine;

/// <summary>A class that controls the mouse for the Climate UI</summary>
public class MouseControl : MonoBehaviour
{
    public bool DiscreteMove;
    private Plane _groundPlane = new Plane(Vector3.up, Vector3.zero);
    private float _rayDistance;

    private void Update()
    {
        Ray ray = SingletonMonoBehaviour<RtsCamera>.Instance.MainCam.ScreenPointToRay(Input.mousePosition);
        // A ray parallel to the plane, or pointing away from it, misses, and the object stays
        // where it was.
        if (!_groundPlane.Raycast(ray, out _rayDistance))
            return;

        Vector3 position = ray.GetPoint(_rayDistance);
        if (DiscreteMove)
            position = new Vector3(Mathf.Floor(position.x), 0, Mathf.Floor(position.z));
        this.transform.position = position;
    }
}
