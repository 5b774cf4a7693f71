using Assets.Code.Components.Interface;
using Assets.Code.Components.Interface.ScriptableObjects;
using Assets.UI_Resources.UI_Scripts;

/// <summary>
/// The rest of UI_ColorSetter: which colour scheme applies in the current display layer and mode.
/// </summary>
public partial class UI_ColorSetter
{
    /// <summary>
    /// The scheme of the current display state from this setter's own state schemes when it is a
    /// standalone setter that has them, otherwise from the interface's master schemes.
    /// </summary>
    public ColorScheme GetApplicableColorScheme()
    {
        var standalone = this as UI_ColorSetterStandalone;
        return CurrentScheme(standalone != null ? standalone.StateColorSchemes : null);
    }

    /// <summary>
    /// For a view element, the nearest parent element whose standalone setter's schemes override
    /// their children in the current state gives the scheme; otherwise as above.
    /// </summary>
    public ColorScheme GetApplicableColorScheme(AViewElement viewElement)
    {
        var displayState = SingletonSerializedMonoBehaviour<DisplayStateManager>.Instance;
        if (displayState != null && viewElement != null)
        {
            for (var parent = viewElement.Parent; parent != null; parent = parent.Parent)
            {
                var setter = parent.GetComponent<UI_ColorSetterStandalone>();
                if (setter != null && setter.StateColorSchemes != null
                    && setter.StateColorSchemes.Override(displayState.CurrentDisplayLayer, displayState.CurrentDisplayMode))
                {
                    return setter.StateColorSchemes.GetScheme(displayState.CurrentDisplayLayer, displayState.CurrentDisplayMode);
                }
            }
        }

        return GetApplicableColorScheme();
    }

    /// <summary>
    /// The scheme of the current display layer and mode from the interface's master schemes, for
    /// code that colours without a setter of its own.
    /// </summary>
    public static ColorScheme GetColorScheme()
    {
        return CurrentScheme(null);
    }

    /// <summary>
    /// The scheme of the current display layer and mode in schemes, or in UI_Manager's master
    /// schemes when schemes is null; UI_Manager's default scheme when that has none or no display
    /// state exists; null without a UI_Manager.
    /// </summary>
    internal static ColorScheme CurrentScheme(StateColorSchemes schemes)
    {
        var uiManager = SingletonSerializedMonoBehaviour<UI_Manager>.Instance;
        if (uiManager == null)
            return null;

        var displayState = SingletonSerializedMonoBehaviour<DisplayStateManager>.Instance;
        schemes = schemes ?? uiManager.MasterStateColorSchemes;
        var scheme = displayState != null && schemes != null
            ? schemes.GetScheme(displayState.CurrentDisplayLayer, displayState.CurrentDisplayMode)
            : null;

        return scheme ?? uiManager.DefaultColorScheme;
    }
}
