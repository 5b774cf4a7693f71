/*
 * Drives a settings panel where the user picks a screen resolution and changes the UI canvas
 * scale. Start loads the display config, fills the dropdown from Screen.resolutions and preselects
 * the current resolution while a flag mutes the change handler. Later selections go through
 * OnResolutionsDropdownValueChanged, which applies the resolution and hands it to
 * DisplaySettingsManager. UiScale changes the canvas scale factor within 0.5 to 2, stores it under
 * the PlayerPrefs key "uiScale" and saves both PlayerPrefs and the display settings.
 */
using System;
using System.Linq;
using Assets.UI_Resources.UI_Scripts;
using Assets.Code.Components.Interface;
using UnityEngine;
using Starborne.Client.Handlers;
using System.Collections.Generic;
using System.IO;
using Starborne.Settings;
using TMPro;
using UnityEngine.UI;

[RequireComponent(typeof(PanelHeader))]
public class SettingsPanel : ViewElementFade {

    /// <summary>
    /// Set only while Start assigns the dropdown value, so that a selection made by code is not
    /// treated as a user change.
    /// </summary>
    bool _suppressResolutionChanged = false;

    public TMP_Dropdown ResolutionsDropdown;
    public RectTransform PlusButton;
    public RectTransform MinusButton;
    /// <summary>
    /// SetUiScale divides its input by this, so four input units make one step of 1.0 in scale
    /// factor.
    /// </summary>
    private const float _uiScaleSteps = 4f;
    /// <summary>
    /// Lower and upper bounds for the canvas scale factor in both UiScale and SetUiScale.
    /// </summary>
    private const float _minScaleValue = .5f;
    private const float _maxScaleValue = 2f;
    /// <summary>
    /// The display settings' config file, read by DisplaySettingsManager.
    /// </summary>
    public static string DisplayConfigFileName => Path.Combine(Application.persistentDataPath, "DisplaySettings.cfg");

    public override void Init(Assets.Code.Components.Interface.AViewElement parent = null){
        base.Init(parent);

        PanelHeader.SetupHeader("Settings");
    }


    public override void Start() {
        base.Start();
        DisplaySettingsManager.Instance.Load(DisplayConfigFileName);
        ResolutionsDropdown.ClearOptions();
        var options = new List<string>();
        Resolution currentRes = Screen.currentResolution;

        string currentResString = ResolutionToString(currentRes);
        int indexOfCurrentRes = 0;
        // Options keep the order of Screen.resolutions, so a dropdown index is also an index into
        // that array. Entries that differ only in refresh rate give the same string, and the last
        // one matching the current resolution wins. With no match the index stays 0.
        for (int i = 0; i < Screen.resolutions.Length; i++)
        {
            Resolution res = Screen.resolutions[i];
            string resString = ResolutionToString(res);
            options.Add(resString);

            if (currentResString.Equals(resString)) {
                indexOfCurrentRes = i;
            }
        }

        ResolutionsDropdown.AddOptions(options);
        _suppressResolutionChanged = true; // Prevents the OnResolutionChanged call in OnResolutionDropDownValueChanged
        ResolutionsDropdown.value = (indexOfCurrentRes);
        ResolutionsDropdown.Select();
        ResolutionsDropdown.RefreshShownValue();
        _suppressResolutionChanged = false;
    }

    public void Setup() {
    }

    public void SaveSettings() {
        PlayerPrefs.Save();
        DisplaySettingsManager.Instance.Save();
    }

    public void PlusScale(float offset){
        UiScale(offset, PlusButton);
    }
    
    /// <summary>
    /// UiScale adds the offset as given, so the caller passes a negative offset to shrink the UI.
    /// </summary>
    public void MinusScale(float offset) {
        UiScale(offset, MinusButton);
    }

    public void OnResolutionsDropdownValueChanged() {

        if (_suppressResolutionChanged) {
            return;
        }

        TMP_Dropdown.OptionData data = ResolutionsDropdown.options[ResolutionsDropdown.value];
        string selectedResolutionString = data.text;

        try
        {
            // Matches by the "width x height" text, so the first resolution of that size is used,
            // whatever its refresh rate.
            Resolution selectedResolution = Screen.resolutions.FirstOrDefault(resolution => ResolutionToString(resolution).Equals(selectedResolutionString));
            Screen.SetResolution(selectedResolution.width, selectedResolution.height, Screen.fullScreen);
            DisplaySettingsManager.Instance.SetResolution(selectedResolution);
        }
        catch (Exception)
        {
            Debug.LogError("Could not set resolution to " + selectedResolutionString);
        }
    }

    public void UiScale(float offset, RectTransform rect)
    {
        var canvasScaler = UI_Manager.Instance.CanvasScaler;
        // calculate offset relative to current scale factor
        var newValue = canvasScaler.scaleFactor + offset;
        // Example: scale 1.9 with offset 0.25 gives 2.15, which is clamped to 2.
        newValue = Mathf.Clamp(newValue, _minScaleValue, _maxScaleValue);
        canvasScaler.scaleFactor = newValue;
        PlayerPrefs.SetFloat("uiScale", newValue);
        SaveSettings();
    }
    
    public void SetUiScale(float value)
    {
        // Example: value 2 gives 0.5 + 2/4 = 1.0, and value 8 gives 2.5, which is clamped to 2.
        // Unlike UiScale, this neither writes PlayerPrefs nor saves.
        float offset = _minScaleValue + value / _uiScaleSteps;
        offset = Mathf.Clamp(offset, _minScaleValue, _maxScaleValue);

        UI_Manager.Instance.gameObject.GetComponent<CanvasScaler>().scaleFactor = offset;
        
    }

    private string ResolutionToString(Resolution res) {
        return res.width + " x " + res.height;
    }

}
