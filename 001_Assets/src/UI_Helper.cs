/*
 * Each frame, while CullingRenderer is visible, can turn the object about the vertical axis to
 * face away from the main camera. It can also scale the object in proportion to its distance from
 * ScaleUpAxisTarget.
 */
using UnityEngine;

public class UI_Helper : MonoBehaviour
{
    public Renderer CullingRenderer;
    
    public bool VerticalBillboard;

    public bool ScaleUpAxisToTarget;
    public Transform ScaleUpAxisTarget;
    public Vector3 InitialScale;
    public float InitialDistance;
    
    /// <summary>
    /// Multiplying by this zeroes the Y of the camera offset, so the billboard turns only about the
    /// vertical axis.
    /// </summary>
    private readonly Vector3 _noY = new Vector3(1f, 0, 1f);

    /// <summary>
    /// Looks up the RtsCamera main camera transform once and then reuses the cached value.
    /// </summary>
    private Transform MainCamTransform => _mainCamTransform ??
                                          (_mainCamTransform = SingletonMonoBehaviour<RtsCamera>.Instance.MainCam
                                              .transform);

    private Transform _mainCamTransform;

    private void Update()
    {
        if(!CullingRenderer.isVisible) return;
        if (VerticalBillboard)
        {
            transform.rotation =
                Quaternion.LookRotation(Vector3.Scale(transform.position - MainCamTransform.position, _noY));
        }

        if (ScaleUpAxisToTarget)
        {
            // Example: baseline InitialDistance 10 and current distance 20 give twice
            // InitialScale; InitialDistance must not be zero.
            transform.localScale = InitialScale * ((transform.position - ScaleUpAxisTarget.position).magnitude / InitialDistance);
        }
    }
    
    /// <summary>
    /// Records the current scale and target distance as the baseline that Update scales against;
    /// ScaleUpAxisTarget must be set first.
    /// </summary>
    [ContextMenu("Populate Settings")]
    private void PopulateSettings()
    {
        InitialScale = transform.localScale;
        InitialDistance = (transform.position - ScaleUpAxisTarget.position).magnitude;
    }
}
