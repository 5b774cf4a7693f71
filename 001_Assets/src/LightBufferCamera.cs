/*
 * Keeps this object under the strategy camera's look-at point and, each frame and in the editor
 * too, publishes its position, the orthographic camera's inverse view width and Buffer as global
 * shader inputs, sizing BufferDebug to match.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LightBufferCamera : MonoBehaviour
{
    public Camera MapViewCamera;
    public Camera Camera;
    public Texture Buffer;
    public Transform BufferDebug;

    public bool EditorCamFollow;
    public bool DiscreteMove = true;

    void LateUpdate()
    {
        if (SingletonMonoBehaviour<RtsCamera>.Instance != null)
            if (Application.isPlaying || EditorCamFollow)
            {
                var lookat = SingletonMonoBehaviour<RtsCamera>.Instance.LookAt;
                if (DiscreteMove)
                    lookat = new Vector3(Mathf.Floor(lookat.x), Mathf.Floor(lookat.y), Mathf.Floor(lookat.z));
                transform.position = new Vector3(lookat.x, 0, lookat.z);
            }

        // With orthographicSize 16, the view spans 32 units, so z carries 1/32 = 0.03125.
        Shader.SetGlobalVector("_LB_Params", new Vector4(transform.position.x, transform.position.z, 1.0f / (Camera.orthographicSize * 2.0f), 0));
        Shader.SetGlobalTexture("_LB", Buffer);

        BufferDebug.localScale = Vector3.one * Camera.orthographicSize * 2.0f;
    }

    void OnDrawGizmos()
    {
    }
}
