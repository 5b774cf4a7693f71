/*
 * A colour setter that paints with the scheme from GetApplicableColorScheme when enabled. With
 * AutoInit set and a DisplayStateManager present, it also repaints on every display state change
 * until disabled.
 */
using Assets.Code.Components.Interface;
using Assets.Code.Components.Interface.ScriptableObjects;
using UnityEngine;

public class UI_ColorSetterStandalone : UI_ColorSetter
{
    public StateColorSchemes StateColorSchemes;
    public bool AutoInit = true;

    private void OnEnable()
    {
        SetColors();
        // Subscribes only if the manager exists at enable time; if it appears later, no repaints
        // happen until the object is enabled again.
        if (AutoInit && SingletonSerializedMonoBehaviour<DisplayStateManager>.Instance)
            SingletonSerializedMonoBehaviour<DisplayStateManager>.Instance.DisplayStateChanged += OnStateChanged;
    }

    private void OnDisable()
    {
        if (AutoInit && SingletonSerializedMonoBehaviour<DisplayStateManager>.Instance)
            SingletonSerializedMonoBehaviour<DisplayStateManager>.Instance.DisplayStateChanged -= OnStateChanged;
    }

    public virtual void OnStateChanged(DisplayLayerType layer, DisplayModeType mode)
    {
        SetColors();
    }

    internal void SetColors()
    {
        SetColors(GetApplicableColorScheme());
    }
}
