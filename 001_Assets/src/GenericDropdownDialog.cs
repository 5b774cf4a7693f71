/*
 * Hosts a pick-one dropdown prompt. Setup fills the options, preselects an index and resets
 * scrolling before showing; Confirm passes the chosen index to the stored callback, then empties
 * the label, options and callback.
 */
using System;
using System.Collections.Generic;
using Assets.Code.Components.Interface;
using TMPro;
using UnityEngine.UI;


public class GenericDropdownDialog : ViewElementFade
{
    public TextMeshProUGUI Label;
    public TMP_Dropdown Dropdown;
    public ScrollRect ScrollRect;
    public Button ConfirmButton;
    public TextMeshProUGUI ConfirmLabel;

    private Action<int> _onConfirmed;

    public void Setup(List<TMP_Dropdown.OptionData> options, int selected, string text = "", Action<int> onOk = null)
    {
        Label.text = text;
        Dropdown.options = options;
        Dropdown.value = selected;
        // Zero is the bottom of the scroll range in Unity's normalized coordinates.
        ScrollRect.verticalNormalizedPosition = 0;
        _onConfirmed = onOk;
    }

    public void Confirm()
    {
        // The callback runs before CleanUp, so it still sees the full option list.
        if (_onConfirmed != null)
        {
            _onConfirmed(Dropdown.value);
        }
        CleanUp();
    }

    private void CleanUp()
    {
        Label.text = string.Empty;
        Dropdown.options = new List<TMP_Dropdown.OptionData>();
        _onConfirmed = null;
    }
}
