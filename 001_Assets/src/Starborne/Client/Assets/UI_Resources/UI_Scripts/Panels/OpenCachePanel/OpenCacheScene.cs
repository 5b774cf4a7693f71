/*
 * Controls the 3D cache scene behind the panel: camera, cache animator, light intensity and a
 * MasterAudio bus. Show enables the camera, restores the bus volume at once, fires the show event
 * and ramps up the light. Hide disables the camera and fades the bus to silence over FadeOutTime.
 * OpenCache and Reset switch the animator between its Play and Reset triggers, each clearing the
 * other so a leftover trigger cannot fire later. Start hides the scene, so it stays off until
 * shown.
 */
using Assets.Code;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;

namespace Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels.OpenCachePanel
{
    public class OpenCacheScene : SingletonMonoBehaviour<OpenCacheScene>
    {
        private const string _resetTriggerName = "Reset";
        private const string _playTriggerName = "Play";

        [Header("General")]
        public Animator CacheAnimator;
        public Camera Camera;

        [Header("Sound")]
        public string SoundBusName;
        public string CustomEventShowName;
        public string CustomEventOpenName;

        public float FadeOutTime;

        [Header("Light Animation")]
        public Light Light;
        public float LightPeakIntensity;
        public float LightIntroDuration;
        public float LightOutroDuration;
        public AnimationCurve LightIntroCurve;

        private float _originalGroupVolume = -1f;
        
        public void Start()
        {
            Hide();
        }

        public void Show()
        {
            Camera.enabled = true;

            //We increase the volume because there is sound trigger in the cache.
            var group = MasterAudio.GrabBusByName(SoundBusName);
            // A duration of 0 makes the volume change immediate.
            MasterAudio.FadeBusToVolume(SoundBusName, group.OriginalVolume, 0, null);

            MasterAudio.FireCustomEvent(CustomEventShowName, transform);

            Intro();
        }

        public void Hide()
        {
            Camera.enabled = false;

            MasterAudio.FadeBusToVolume(SoundBusName, 0, FadeOutTime, null);
        }

        public void Reset()
        {
            CacheAnimator.SetTrigger(_resetTriggerName);

            // Clears a pending Play, so the cache does not open again after a reset.
            CacheAnimator.ResetTrigger(_playTriggerName);

            Light.intensity = 0f;
        }

        public void Intro()
        {
            Light.intensity = 0f;
            // Starts from 0 so each show ramps up from dark, shaped by LightIntroCurve.
            Light.DOIntensity(LightPeakIntensity, LightIntroDuration).SetEase(LightIntroCurve);
        }

        public void OpenCache()
        {
            CacheAnimator.SetTrigger(_playTriggerName);
            CacheAnimator.ResetTrigger(_resetTriggerName);

            MasterAudio.FireCustomEvent(CustomEventOpenName, transform);
        }

        public void Outro()
        {
            // Reset runs when the fade ends, returning the animator and light to their starting
            // state.
            Light.DOIntensity(0f, LightIntroDuration).OnComplete(Reset);
        }

        public void PlayOpenSound()
        {
        }
    }
}
