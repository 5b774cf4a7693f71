/*
 * At Start, gives each entry in SoundConfigs its own AudioSource on this GameObject, set to the
 * entry's clip and, when one is assigned, its mixer group, then indexes the entry by the hash of
 * its name.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Code.Components.Sound
{
    public class SoundManager : SingletonMonoBehaviour<SoundManager>
    {
        [SerializeField] public List<SoundConfig> SoundConfigs = new List<SoundConfig>();

        private readonly Dictionary<int, SoundConfig> _sounds = new Dictionary<int, SoundConfig>();
        private bool _initialized;

        protected void Start()
        {
            foreach (var config in SoundConfigs)
            {
                config.AudioSource = gameObject.AddComponent<AudioSource>();
                config.AudioSource.clip = config.AudioClip;
                if (config.AudioMixerGroup)
                {
                    config.AudioSource.outputAudioMixerGroup = config.AudioMixerGroup;
                }
                // Add throws on a repeated hash, which ends Start early and leaves _initialized
                // false.
                _sounds.Add(config.Name.GetHashCode(), config);
            }
            _initialized = true;
        }

        public void Play(string clipName)
        {
        }

        public void Play(int hash)
        {
        }
    }
}
