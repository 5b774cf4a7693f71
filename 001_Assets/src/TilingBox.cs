/*
 * Each frame, feeds a per-instance material the Locator's position, a smoothed trail of its past
 * positions, the box size and the previous frame's camera view matrix.
 */
using UnityEngine;

    public class TilingBox : MonoBehaviour {

        public  Camera  RenderCamera;
        public  Transform   Locator;

        private Matrix4x4   _lastFrameCamViewMatrix;
        private Vector3     _lastFramePosition;
        private Vector3     _smoothedPos;
        private Material    _mat;

        public  float   BoxSize = 60;
        public  float   SmoothTime = 0.07f;

        private Vector3 _velocity = Vector3.zero;

        private void Start() {
            this._mat = this.GetComponent<Renderer>().material;
            // A copy is assigned so the values set every frame affect only this renderer.
            this._mat = Object.Instantiate(this._mat);
            this.GetComponent<Renderer>().material = this._mat;
        }

        private void LateUpdate() {
            this._mat.SetVector("_BoxCenter", this.Locator.position);

            // SmoothDamp chases last frame's position, so _PastCenter trails the locator by a
            // frame plus the smoothing lag.
            this._smoothedPos = Vector3.SmoothDamp(this._smoothedPos, this._lastFramePosition, ref this._velocity, this.SmoothTime);

            this._mat.SetVector("_PastCenter", this._smoothedPos);
            this._mat.SetFloat("_BoxSize", this.BoxSize);
            this._mat.SetMatrix("_LastFrameCamViewMatrix", this._lastFrameCamViewMatrix);

            // Stored only after the uniforms are sent, so the next frame reads these as the
            // last-frame values; on the first frame they still hold their defaults.
            this._lastFramePosition = this.Locator.position;
            this._lastFrameCamViewMatrix = this.RenderCamera.worldToCameraMatrix;
        }

        protected void OnDrawGizmosSelected() {
            Gizmos.color = Color.white;
            // The wire cube matches BoxSize around the Locator.
            Gizmos.DrawWireCube(this.Locator.position, Vector3.one * BoxSize);
        }
    }
