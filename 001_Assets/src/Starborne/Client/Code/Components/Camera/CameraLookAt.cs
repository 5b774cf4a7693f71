/*
 * Every frame, sets the singleton RtsCamera's LookAt to this object's position.
 */
using Starborne.Client.Code.Components.Camera;
using UnityEngine;

namespace Starborne.Client.Code.Components.Camera
{
    public class CameraLookAt : MonoBehaviour
    {
        protected void Update()
        {
            SingletonMonoBehaviour<RtsCamera>.Instance.LookAt = transform.position;
        }
    }
}
