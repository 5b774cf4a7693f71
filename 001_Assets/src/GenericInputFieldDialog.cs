/*
 * Prompts for a line or block of text. Setup configures the field's limit, content type, line
 * mode, alignment and height, and routes per-character validation through a replaceable callback;
 * Confirm hands the entered text to its callback and Cancel runs its own, and both then clear the
 * labels, text and callbacks.
 */
using System;
using Assets.Code.Components.Interface;
using TMPro;
using UnityEngine.UI;

public class GenericInputFieldDialog : ViewElementFade
{
    public TextMeshProUGUI ContentLabel;
    public TMP_InputField InputField;
    
    public Button CancelButton;
    public TextMeshProUGUI CancelLabel;
    
    public Button ConfirmButton;
    public TextMeshProUGUI ConfirmLabel;

    private Action<string> _onConfirmed;
    private Action _onCancelled;
    private Func<string, int, char, char> _onValidateInput;

    public void Setup(
        string contentText, 
        string currentValue, 
        int characterLimit = 0, 
        TMP_InputField.ContentType contentType = TMP_InputField.ContentType.Standard, 
        Action<string> onConfirmed = null, 
        Action onCancelled = null, 
        bool multiline = false, 
        float height = 40f,
        Func<string, int, char, char> onValidateInput = null)
    {
        ContentLabel.text = contentText;
        // A null current value shows as an empty field.
        InputField.text = currentValue ?? string.Empty;
        _onConfirmed = onConfirmed;
        _onCancelled = onCancelled;
        InputField.characterLimit = characterLimit;
        InputField.contentType = contentType;
        InputField.lineType = multiline ? TMP_InputField.LineType.MultiLineNewline : TMP_InputField.LineType.SingleLine;
        InputField.textComponent.alignment = multiline ? TextAlignmentOptions.TopJustified : TextAlignmentOptions.Midline;
        // The input field's object must carry a LayoutElement, or this line throws.
        InputField.GetComponent<LayoutElement>().minHeight = height;
        _onValidateInput = onValidateInput;
        // Only the first Setup attaches the forwarder, so repeated Setups don't stack handlers;
        // later validators take effect because OnValidateInput reads the field on each keystroke.
        if (InputField.onValidateInput == null)
        {
            InputField.onValidateInput += OnValidateInput;
        }
    }

    /// <summary>
    /// Without a custom validator every typed character is accepted unchanged.
    /// </summary>
    private char OnValidateInput(string text, int charIndex, char addedChar)
    {
        if (_onValidateInput == null)
        {
            return addedChar;
        }

        return _onValidateInput(text, charIndex, addedChar);
    }

    public void Confirm()
    {
        if (_onConfirmed != null)
        {
            _onConfirmed(InputField.text);
        }
        CleanUp();
    }
    
    public void Cancel()
    {
        if (_onCancelled != null)
        {
            _onCancelled();
        }
        CleanUp();
    }

    private void CleanUp()
    {
        ContentLabel.text = string.Empty;
        InputField.text = string.Empty;
        _onConfirmed = null;
        _onCancelled = null;
    }
}
