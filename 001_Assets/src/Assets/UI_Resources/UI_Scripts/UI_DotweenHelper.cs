/*
 * Tween presets for one RectTransform: a quarter turn about Z on pointer enter or exit, and a
 * scale punch on click. Each preset kills the running tweens first so that the new tween does not
 * compete with the old one. OnEnable resets scale and rotation so a reused object starts from
 * rest.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts
{
    public class UI_DotweenHelper : MonoBehaviour
    {
        public float Intensity;
        public float Duration;
        public float Delay;

        public Ease Ease;
        
        public RectTransform Transform;
        public Image Image;


        public void OnEnable()
        {
            Transform.localScale = Vector3.one;
            Transform.rotation = Quaternion.identity;
        }

        public void DismissOnEnter()
        {
            Transform.DOKill();
            // Enter turns to +90 degrees and exit to -90, both after Delay and over Duration.
            Transform.DOLocalRotate(Vector3.forward * 90f,Duration).SetDelay(Delay);
        }

        public void DismissOnExit()
        {
            Transform.DOKill();
            Transform.DOLocalRotate(Vector3.forward * -90f,Duration).SetDelay(Delay);
        }

        public void DismissOnClick()
        {
            Transform.DOKill();
            // Snaps to the exit pose at unit scale before punching, so the punch always starts
            // from the same state.
            Transform.localEulerAngles = Vector3.forward * -90f;
            Transform.localScale = Vector3.one;
            // Vibrato 2 gives two oscillations; Intensity scales the punch on all three axes.
            Transform.DOPunchScale(Vector3.one * Intensity,Duration,2).SetDelay(Delay);
        }

        public void PunchScale()
        {
            Transform.DOKill();
            Transform.localScale = Vector3.one;
            Transform.DOPunchScale(Vector3.one * Intensity,Duration,2).SetDelay(Delay);
        }
    }
}
