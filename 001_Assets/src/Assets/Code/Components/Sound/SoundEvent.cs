/*
 * Forwards a sound name to MasterAudio.PlaySound, either the Name set on the component or one
 * passed in.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

namespace Assets.Code.Components.Sound
{
    public class SoundEvent : MonoBehaviour
    {
        public string Name;

        public void Play()
        {
            Play(Name);
        }

        public void Play(string clipName)
        {
            MasterAudio.PlaySound(clipName);
        }
    }
}
