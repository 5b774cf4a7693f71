/*
 * Relays display-state activation as a serializable float UnityEvent carrying the config's
 * StateValue.
 */
using System;
using Assets.Code.Components.Interface;
using UnityEngine;

namespace Assets.Graphics.Scripts {
    [Serializable]
    public class UnityFloatEvent : UnityEngine.Events.UnityEvent<float> { }

    public class StateActivatorTriggerEvent : StateActivator {
        [SerializeField]
        public UnityFloatEvent EventToTrigger;

        public override void Activate(bool nextState, DiplayStateActivationConfig.ActivationConfig config, bool force = false) {
            // GetPersistentEventCount counts only listeners saved in the inspector, so an event
            // with only runtime listeners is not invoked.
            if (EventToTrigger == null || EventToTrigger.GetPersistentEventCount() == 0) {
                return;
            }

            this.EventToTrigger.Invoke(config.StateValue);
        }
    }
}
