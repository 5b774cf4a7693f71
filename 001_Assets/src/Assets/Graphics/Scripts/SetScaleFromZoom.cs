/*
 * Scales its transform each frame from camera zoom: the curve maps NormalizedDistance, SmoothDamp
 * eases toward that value, and the result lerps from ScaleClose to ScaleFar.
 */
using UnityEngine;

namespace Assets.Graphics.Scripts
{
    public class SetScaleFromZoom : MonoBehaviour
    {
        public float ZoomSmooth = 0.1f;

        public float ScaleClose = 1;

        public float ScaleFar = 1;

        public AnimationCurve ScaleInterpolation = AnimationCurve.Linear(0, 0, 1, 1);

        private float _smoothZoom;

        private float _velocity;

        public void Update()
        {
            float value = this.ScaleInterpolation.Evaluate(SingletonMonoBehaviour<RtsCamera>.Instance.NormalizedDistance);

            this._smoothZoom = Mathf.SmoothDamp(this._smoothZoom, value, ref this._velocity, this.ZoomSmooth);

            // Example: ScaleClose 1, ScaleFar 3 and a smoothed value of 0.5 give scale 2; Lerp
            // clamps values outside 0..1.
            this.transform.localScale = Vector3.one * Mathf.Lerp(this.ScaleClose, this.ScaleFar, this._smoothZoom);
        }
    }
}
