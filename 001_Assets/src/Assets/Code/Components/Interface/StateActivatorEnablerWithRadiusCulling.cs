/*
 * Shows or hides Root each frame from two inputs: the on/off state last passed to Activate, and
 * whether Position lies within the display radius around the camera's look-at point.
 */
namespace Assets.Code.Components.Interface
{
    using Assets.Code.Components.Helpers;
    using UnityEngine;

    public class StateActivatorEnablerWithRadiusCulling : StateActivator
    {
        public enum CullingTypes
        {
            InsideRadius,
            OutsideRadius
        }

        public Vector3 Position;

        public GameObject Root;

        public CullingTypes CullingType;

        private bool _activateState;

        public override void Activate(bool nextState, DiplayStateActivationConfig.ActivationConfig config, bool force = false)
        {
            this._activateState = nextState;
        }

        public void Update()
        {
            bool inRadius = InsideDisplayRadius(Position);
            // OutsideRadius keeps Root visible only while the point is within the radius, and
            // InsideRadius only while it is outside, so each type names the region that gets
            // culled.
            bool showInRadius = CullingType == CullingTypes.OutsideRadius ? inRadius : !inRadius;
            Root.SetActive(this._activateState && showInRadius);
        }

        private static bool InsideDisplayRadius(Vector3 worldPosition)
        {
            Vector3 fromCamToWorldPos = SingletonMonoBehaviour<RtsCamera>.Instance.LookAt - worldPosition;
            float rad = SingletonMonoBehaviour<ShaderProperty>.Instance.DisplayRadius;
            // Compares squared lengths to avoid a square root: radius 10 and a distance of 8 gives
            // 64 < 100, inside; a point exactly on the radius counts as outside.
            return Vector3.Dot(fromCamToWorldPos, fromCamToWorldPos) < (rad * rad);
        }
    }
}
