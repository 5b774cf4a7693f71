using UnityEngine;

/// <summary>
/// A class for scalign with zoom
/// </summary>
public class ScaleWithZoom : MonoBehaviour
{
    //Editor Fields
    /// <summary>Transform of our root scene</summary>
    public Transform Root;
    /// <summary>The absolute scale</summary>
    public float AbsoluteScale = 1.0F;
    /// <summary>Our zoom amount</summary>
    public float ZoomInScale;
    /// <summary>Our zoom out amount</summary>
    public float ZoomOutScale;

    /// <summary>The original scale of our object</summary>
    private Vector3 _originalScale;

    /// <summary>On start get our local scale</summary>
    private void Start()
    {
        // The scale is captured once, so scaling never compounds across frames.
        _originalScale = Root.localScale;
    }

    /// <summary>On Update() we are scaling by the normalized distance of the camera</summary>
    private void Update()
    {
        // Lerp clamps the distance to 0..1. With ZoomInScale 1, ZoomOutScale 3 and a distance of
        // 0.5 the factor is 2, which is then multiplied by AbsoluteScale.
        Root.localScale = _originalScale * Mathf.Lerp(ZoomInScale, ZoomOutScale, SingletonMonoBehaviour<RtsCamera>.Instance.NormalizedDistance) * AbsoluteScale;
    }
}
