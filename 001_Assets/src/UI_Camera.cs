/*
 * Singleton wrapper around the UI camera that converts points between screen and world space,
 * passing them through unchanged when UI_Manager reports an overlay UI, and toggles bloom on a
 * child.
 */
using Assets.UI_Resources.UI_Scripts;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

[RequireComponent(typeof(Camera))]
public class UI_Camera : SingletonMonoBehaviour<UI_Camera>
{
    private static Camera _cameraInstance;

    public static Camera CameraInstance
    {
        // Looked up from the singleton once, then cached in a static.
        get { return _cameraInstance ?? (_cameraInstance = Instance.GetComponent<Camera>()); }
    }

    public static Vector3 ToWorld(Vector3 position)
    {
        return UI_Manager.Instance.IsOverlay ? position : CameraInstance.ScreenToWorldPoint(position);
    }
    
    public static Vector3 ToScreen(Vector3 position)
    {
        return UI_Manager.Instance.IsOverlay ? position : CameraInstance.WorldToScreenPoint(position);
    }

    public static void ToggleBloom(bool state)
    {
        CameraInstance.GetComponentInChildren<BloomOptimized>().enabled = state;
    }
}
