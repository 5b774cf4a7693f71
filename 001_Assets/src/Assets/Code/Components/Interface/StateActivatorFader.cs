/*
 * Turns display-state activation into a fade on the UI_FaderBase on the same object, fading out
 * when the state turns off.
 */
namespace Assets.Code.Components.Interface
{
    using DG.Tweening;

    public class StateActivatorFader : StateActivator
    {
        private UI_FaderBase _fader;

        internal UI_FaderBase Fader
        {
            get
            {
                return (this._fader ?? (this._fader = this.GetComponent<UI_FaderBase>()));
            }
        }

        public override void Activate(bool nextState, DiplayStateActivationConfig.ActivationConfig config, bool force = false)
        {
            if (this.Fader)
            {
                // The fade flag is the inverse of nextState; force passes 0 in place of the -1
                // used otherwise.
                this.Fader.Fade(!nextState, null, force, !force ? -1 : 0.0f, 0.0f, Ease.Unset);
            }
        }
    }
}
