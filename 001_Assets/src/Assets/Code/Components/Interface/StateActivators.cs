/*
 * Activator strategies that StateActivation drives: each applies the on/off state to one target,
 * which is a Behaviour or Renderer, a whole GameObject, or a Collider. These three ignore the
 * config and force arguments.
 */
using UnityEngine;

namespace Assets.Code.Components.Interface
{
    public abstract class StateActivator : MonoBehaviour
    {
        public abstract void Activate(bool nextState, DiplayStateActivationConfig.ActivationConfig config,
            bool force = false);
    }

    public class StateActivatorComponent : StateActivator
    {
        public Component Component;

        public override void Activate(bool nextState, DiplayStateActivationConfig.ActivationConfig config,
            bool force = false)
        {
            // Behaviour and Renderer both expose enabled, but Component itself has no enabled,
            // hence the two casts; any other component type throws.
            if (this.Component is Behaviour)
            {
                ((Behaviour) this.Component).enabled = nextState;
            }
            else if (this.Component is Renderer)
            {
                ((Renderer) this.Component).enabled = nextState;
            }
            else
            {
                throw new System.Exception("Could not enable/disable component");
            }
        }
    }

    public class StateActivatorEnabler : StateActivator
    {
        public GameObject Root;

        public override void Activate(bool nextState, DiplayStateActivationConfig.ActivationConfig config,
            bool force = false)
        {
            this.Root.SetActive(nextState);
        }
    }

    public class StateActivatorCollider : StateActivator
    {
        /// <summary>
        /// Collider derives from neither Behaviour nor Renderer, so it has its own activator.
        /// </summary>
        public Collider Collider;

        public override void Activate(bool nextState, DiplayStateActivationConfig.ActivationConfig config,
            bool force = false)
        {
            this.Collider.enabled = nextState;
        }
    }
}
