/*
 * A colour setter that always paints with its assigned ColorScheme and repaints each time it is
 * enabled.
 */
using Assets.Code.Components.Interface;
using Assets.Code.Components.Interface.ScriptableObjects;
using UnityEngine;

public class UI_ColorSetterFixed : UI_ColorSetter
{
    public ColorScheme ColorScheme;

    private void OnEnable()
    {
        SetColors();
    }

    [ContextMenu("Set Colors")]
    public void SetColors()
    {
        SetColors(ColorScheme);
    }

    /// <summary>
    /// The view element is ignored and only forceAlpha and alpha are passed on with the fixed
    /// scheme.
    /// </summary>
    public override void SetColors(AViewElement viewElement, bool forceAlpha = false, float alpha = 1)
    {
        SetColors(ColorScheme, forceAlpha, alpha);
    }
}
