/*
 * Before each render, publishes the camera's camera-to-world matrix as the global shader matrix
 * _Cam2World.
 */
using UnityEngine;

public class SetCamera2WorldMatrix : MonoBehaviour
{
    public Camera Cam;
    private void OnPreRender () 
    {
        if(!Cam) Cam = Camera.main;
        Shader.SetGlobalMatrix("_Cam2World", Cam.cameraToWorldMatrix);
    }
}
