/*
 * Plays sound clips through the SoundManager singleton, but only while the last Activate call
 * turned the state on.
 */
namespace Assets.Code.Components.Interface
{
    using Assets.Code.Components.Sound;

    public class StateActivatorSoundEvent : StateActivator
    {
        private bool _state;

        public override void Activate(bool nextState, DiplayStateActivationConfig.ActivationConfig config, bool force = false)
        {
            this._state = nextState;
        }

        public void Play(string clipName)
        {
            if (this._state)
            {
                // The SoundManager key is the hash of the clip name, not the name string.
                SingletonMonoBehaviour<SoundManager>.Instance.Play(clipName.GetHashCode());
            }
        }
    }
}
