using System;
using UnityEngine;
using UnityEngine.Audio;

namespace Assets.Code.Components.Sound
{
    /// <summary>
    /// A named sound of the SoundManager: its clip, its mixer group, and the AudioSource the
    /// manager creates for it at start.
    /// </summary>
    [Serializable]
    public class SoundConfig
    {
        public string Name;
        public AudioClip AudioClip;
        public AudioMixerGroup AudioMixerGroup;

        [NonSerialized]
        public AudioSource AudioSource;
    }
}
