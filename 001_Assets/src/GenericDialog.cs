using System;
using Assets.Code.Components.Interface;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Confirm or cancel prompt. Setup must run before each showing; both buttons clear the callbacks
/// before firing, so a second click runs nothing.
/// </summary>
public class GenericDialog : ViewElementFade
{
    public TextMeshProUGUI ContentLabel;
    
    public Button CancelButton;
    public TextMeshProUGUI CancelLabel;
    
    public Button ConfirmButton;
    public TextMeshProUGUI ConfirmLabel;
    
    private Action _onConfirmed;
    private Action _onCancelled;
    
    public void Setup(string contentText, string confirmString, string cancelString, Action onConfirmed = null, Action onCancelled = null, bool showConfirm = true, bool showCancel = true)
    {
        ContentLabel.text = contentText;
        _onConfirmed = onConfirmed;
        _onCancelled = onCancelled;
        ConfirmLabel.text = confirmString;
        CancelLabel.text = cancelString;
        // Hidden buttons keep their labels; a dialog with one button still needs both strings.
        ConfirmButton.gameObject.SetActive(showConfirm);
        CancelButton.gameObject.SetActive(showCancel);
    }

    public void Confirm()
    {
        var onConfirmed = _onConfirmed;
        // Cleanup precedes the callback, so a callback that reopens this dialog with Setup keeps its
        // new callbacks.
        CleanUp();
        if (onConfirmed != null)
        {
            onConfirmed();
        }
    }
    
    public void Cancel()
    {
        var onCancelled = _onCancelled;
        CleanUp();
        if (onCancelled != null)
        {
            onCancelled();
        }
    }

    private void CleanUp()
    {
        ContentLabel.text = string.Empty;
        _onConfirmed = null;
        _onCancelled = null;
    }
}
