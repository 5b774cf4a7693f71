/*
 * Shows a loading message, then swaps it for a styled success or failure text once the caller
 * reports the outcome. Setup stores both result texts, their delays and an optional failure
 * action; LoadingComplete or LoadingFailed then stops this object's tweens and fires OnDismiss at
 * once when the delay is zero or less, or schedules it through a DOTween delayed call that also
 * clears the label.
 */
using System;
using Assets.Code.Components.Interface;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class GenericLoading : ViewElementFade
{
    public TextMeshProUGUI ContentLabel;
    
    [SerializeField]
    public UnityEvent OnDismiss;
    
    private string _onCompleteText;
    private string _onFailedText;
    private float _onCompleteDelay;
    private float _onFailedDelay;
    private Action _onFailedAction;
    
    public virtual void Setup(string contentText = "Loading...", string onCompleteText = "Loading Complete", float onCompleteDelay = 0f, string onFailedText = "Loading Error !", float onFailedDelay = 0f, Action onFailedAction = null)
    {
        ContentLabel.text = contentText;
        _onCompleteText = onCompleteText;
        _onFailedText = onFailedText;
        _onCompleteDelay = onCompleteDelay;
        _onFailedDelay = onFailedDelay;
        _onFailedAction = onFailedAction;
        // Creating the event here lets LoadingComplete and LoadingFailed invoke it even when
        // nothing was wired in the inspector.
        if (OnDismiss == null)
        {
            OnDismiss = new UnityEvent();
        }
    }

    public void LoadingComplete()
    {
        // The text is wrapped in a TextMeshPro style tag, so a style named positive must exist in
        // the style sheet.
        ContentLabel.text = "<style=\"positive\">" + _onCompleteText + "</style>";
        DOTween.Kill(this);
        // On this immediate path the label keeps the result text; only the delayed path clears it
        // after dismissal.
        if (_onCompleteDelay <= 0f)
        {
            if (OnDismiss != null)
            {
                OnDismiss.Invoke();
            }
        }
        else
        {
            DOVirtual.DelayedCall(_onCompleteDelay, delegate
            {
                if (OnDismiss != null)
                {
                    OnDismiss.Invoke();
                }
                CleanUp();
            });
        }
    }

    public void LoadingFailed(string reason = "")
    {
        if (reason.Length > 0)
        {
            // Example: with the default text and reason "timeout", the label reads "Loading Error
            // !" and, on a new line, "Reason: timeout".
            _onFailedText = _onFailedText + "\nReason: " + reason;
        }

        ContentLabel.text = "<style=\"negative\">" + _onFailedText + "</style>";
        DOTween.Kill(this);
        // The failure action runs before dismissal, at once or after the delay.
        if (_onFailedDelay <= 0f)
        {
            if (_onFailedAction != null)
            {
                _onFailedAction();
            }
            if (OnDismiss != null)
            {
                OnDismiss.Invoke();
            }
        }
        else
        {
            DOVirtual.DelayedCall(_onFailedDelay, delegate()
            {
                if (_onFailedAction != null)
                {
                    _onFailedAction();
                }
                if (OnDismiss != null)
                {
                    OnDismiss.Invoke();
                }
                CleanUp();
            });
        }
    }

    private void CleanUp()
    {
        ContentLabel.text = string.Empty;
    }
}
