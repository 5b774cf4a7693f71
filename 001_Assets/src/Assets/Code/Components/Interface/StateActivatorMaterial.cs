/*
 * Fades a float material property toward the activation's StateValue when turned on and back to 0
 * when turned off, using a DOTween tween, and disables the renderer once a fade-out completes.
 */
namespace Assets.Code.Components.Interface
{
    using DG.Tweening;
    using System;
    using UnityEngine;

    [RequireComponent(typeof(MeshRenderer))]
    public class StateActivatorMaterial : StateActivator
    {
        public float TransitionDuration;

        private Renderer _meshRenderer;

        public string MatFadeProperty = "_Alpha";

        internal Renderer MeshRenderer
        {
            get
            {
                return (this._meshRenderer ?? (this._meshRenderer = this.GetComponent<MeshRenderer>()));
            }
        }

        protected void Start()
        {
            // Starts fully faded so the first activation tweens up from 0.
            this.MeshRenderer.material.SetFloat(this.MatFadeProperty, 0.0f);
        }

        public override void Activate(bool nextState, DiplayStateActivationConfig.ActivationConfig config, bool force = false)
        {
            if (!this.MeshRenderer.material)
            {
                throw new NullReferenceException("No Material");
            }

            // Killing the running tween without completing it stops an earlier fade-out's
            // OnComplete from disabling a renderer that is being re-enabled.
            this.MeshRenderer.material.DOKill();

            if (nextState && this.MeshRenderer)
            {
                this.MeshRenderer.enabled = true;
            }

            if (!nextState)
            {
                // A forced deactivation skips the tween: the renderer is hidden and the property
                // reset at once.
                if (force)
                {
                    this.MeshRenderer.enabled = false;
                    this.MeshRenderer.material.SetFloat(this.MatFadeProperty, 0.0f);
                    return;
                }
            }

            float value = !nextState ? 0 : config.StateValue;
            // A forced activation still runs a tween, with zero duration, instead of setting the
            // value directly.
            this.MeshRenderer.material.DOFloat(value, this.MatFadeProperty, !force ? this.TransitionDuration : 0).OnComplete(() =>
            {
                if (!nextState && this.MeshRenderer)
                {
                    this.MeshRenderer.enabled = false;
                }
            });
        }
    }
}
