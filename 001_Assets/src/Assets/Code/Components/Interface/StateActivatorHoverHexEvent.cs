/*
 * Forwards hovered hex indices to a static OnHoverHex event, but only while the last Activate call
 * turned the state on.
 */
namespace Assets.Code.Components.Interface
{
    using Prosper;
    using System;

    public class StateActivatorHoverHexEvent : StateActivator
    {
        /// <summary>
        /// Static, so every instance raises the same event, and subscribers cannot tell which
        /// activator sent it.
        /// </summary>
        public static event Action<HexIndex> OnHoverHex;

        private bool _state;

        public override void Activate(bool nextState, DiplayStateActivationConfig.ActivationConfig config, bool force = false)
        {
            this._state = nextState;
        }

        public void HoverHex(HexIndex hex)
        {
            if (this._state && OnHoverHex != null)
            {
                OnHoverHex(hex);
            }
        }
    }
}
