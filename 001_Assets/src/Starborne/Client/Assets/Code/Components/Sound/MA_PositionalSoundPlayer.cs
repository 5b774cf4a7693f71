/*
 * Plays the MasterAudio sound named by SoundType at this object's transform, using the volume,
 * pitch, delay and variation set in the inspector, whose Range attributes bound those sliders.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

namespace Starborne.Client.Assets.Code.Components.Sound
{
    public class MA_PositionalSoundPlayer : MonoBehaviour
    {
        public string SoundType;
        [Range(0f, 1f)]
        public float VolumePercentage;
        [Range(0f, 1f)]
        public float Pitch;
        [Range(0F, 999F)]
        public float DelaySoundTime;
        public string VariationType;
        public void Play()
        {
            MasterAudio.PlaySound3DAtTransform(SoundType, transform, VolumePercentage, Pitch, DelaySoundTime, VariationType);
        }
    }
}
