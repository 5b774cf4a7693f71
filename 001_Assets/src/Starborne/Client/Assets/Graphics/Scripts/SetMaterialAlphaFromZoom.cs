/*
 * Fades a material property with camera distance. On each RtsCamera update event the Alpha curve
 * maps the normalized or absolute distance, SmoothDamp eases toward that value, and the result is
 * written to the renderer's shared material.
 */
namespace Starborne.Client.Assets.Graphics.Scripts
{
    using UnityEngine;

    public class SetMaterialAlphaFromZoom : MonoBehaviour
    {
        public enum Mode
        {
            NormalizedDistance,
            AbsoluteDistance
        }

        public Mode DistanceMode;

        public float ZoomSmooth = 0.1f;

        public AnimationCurve Alpha = AnimationCurve.Linear(0, 0, 1, 1);

        public string MatFadeProperty = "_Alpha";

        private float _smoothZoom;

        private float _velocity;

        private Renderer _meshRenderer;

        internal Renderer MeshRenderer
        {
            // Looks up the MeshRenderer once and caches it.
            get { return this._meshRenderer ?? (this._meshRenderer = this.GetComponent<MeshRenderer>()); }
        }

        protected void OnEnable()
        {
            // Smoothing advances only when the camera reports an update, not every frame.
            SingletonMonoBehaviour<RtsCamera>.Instance.OnCameraUpdated += this.Set;
        }

        protected void OnDisable()
        {
            SingletonMonoBehaviour<RtsCamera>.Instance.OnCameraUpdated -= this.Set;
        }

        /// <summary>
        /// Restarts smoothing from 0; Unity also calls Reset in the editor when the component is
        /// reset or added.
        /// </summary>
        public void Reset()
        {
            this._smoothZoom = 0;
            this._velocity = 0;
        }

        private void Set()
        {
            float d;

            switch (this.DistanceMode)
            {
                case Mode.NormalizedDistance:
                    d = SingletonMonoBehaviour<RtsCamera>.Instance.NormalizedDistance;
                    break;
                case Mode.AbsoluteDistance:
                    d = SingletonMonoBehaviour<RtsCamera>.Instance.Distance;
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException();
            }

            var nextValue = this.Alpha.Evaluate(d);

            this._smoothZoom = Mathf.SmoothDamp(this._smoothZoom, nextValue, ref this._velocity, this.ZoomSmooth);

            // Because this is sharedMaterial, every renderer using the material sees the same
            // value.
            this.MeshRenderer.sharedMaterial.SetFloat(this.MatFadeProperty, this._smoothZoom);
        }
    }
}
