/*
 * Background panel whose OnToggle records the state, then calls the inherited Fade with false and
 * the enter duration and ease when turned on, or with true and the exit settings when turned off.
 */
using UnityEngine;

namespace Assets.Code.Components.Interface
{
    public class PanelBackground : ViewElementFade
    {
        [Header("Panel Background")]
        public float FadeEnterDuration;
        public float FadeExitDuration;
        public DG.Tweening.Ease EaseEnter;
        public DG.Tweening.Ease EaseExit;

        public override void OnToggle(bool state)
        {
            ToggledOn = state;
            if (state)
                Fade(false, null, true, FadeEnterDuration, 0, EaseEnter);
            else
                Fade(true, null, true, FadeExitDuration, 0, EaseExit);
        }
    }

}
