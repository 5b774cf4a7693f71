/*
 * Shows a message with one button; Confirm runs the optional callback, then clears the text and
 * callback, so a repeat click runs nothing.
 */
using System;
using Assets.Code.Components.Interface;
using TMPro;
using UnityEngine.UI;


public class GenericInfo : ViewElementFade
{
    public TextMeshProUGUI ContentLabel;
    
    public Button ConfirmButton;
    public TextMeshProUGUI ConfirmLabel;
    
    private Action _onConfirmed;
    
    public void Setup(string contentText, Action onOk = null)
    {
        ContentLabel.text = contentText;
        _onConfirmed = onOk;
    }

    public void Confirm()
    {
        if (_onConfirmed != null)
        {
            _onConfirmed();
        }
        CleanUp();
    }

    private void CleanUp()
    {
        ContentLabel.text = string.Empty;
        _onConfirmed = null;
    }
}
