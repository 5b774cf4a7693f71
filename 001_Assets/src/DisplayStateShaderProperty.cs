/*
 * Keeps five global shader colours in step with the display state. Awake caches the shader
 * property IDs and Start applies the current layer and mode. While the component is enabled, each
 * DisplayStateChanged event applies the new layer and mode. SetShaderProperty looks up the colour
 * scheme for that pair and falls back to the default scheme when none is found.
 */
using Assets.Code.Components.Interface;
using Assets.Code.Components.Interface.ScriptableObjects;
using UnityEngine;
using Assets.UI_Resources.UI_Scripts;
public class DisplayStateShaderProperty : MonoBehaviour
{
    private int _borderPrimaryId;
    private int _borderSecondaryId;
    private int _primaryId;
    private int _secondaryId;
    private int _ternaryId;
    /// <summary>
    /// These names must match the global colour properties the shaders read, or the colours are set
    /// on properties nobody samples.
    /// </summary>
    private string _borderPrimary = "_BorderPrimary";
    private string _borderSecondary = "_BorderSecondary";
    private string _primary = "_Primary";
    private string _secondary = "_Secondary";
    private string _ternary = "_Ternary";
    /// <summary>
    /// OnEnable runs before Start, so the first colours still come from Start; OnDisable
    /// unsubscribes.
    /// </summary>
    private void OnEnable()
    {
        DisplayStateManager.Instance.DisplayStateChanged += SetShaderProperty;
    }

    private void OnDisable()
    {
        // The Unity object test skips unsubscribing once the manager is gone or destroyed, which
        // avoids a null dereference during teardown.
        if (DisplayStateManager.Instance)
            DisplayStateManager.Instance.DisplayStateChanged -= SetShaderProperty;
    }

    private void Awake()
    {
        _borderPrimaryId = Shader.PropertyToID(_borderPrimary);
        _borderSecondaryId = Shader.PropertyToID(_borderSecondary);
        _primaryId = Shader.PropertyToID(_primary);
        _secondaryId = Shader.PropertyToID(_secondary);
        _ternaryId = Shader.PropertyToID(_ternary);
    }

    // Use this for initialization
    protected void Start()
    {

        SetShaderProperty(DisplayStateManager.Instance.CurrentDisplayLayer, DisplayStateManager.Instance.CurrentDisplayMode);

    }

    /// <summary>
    /// Called from Start and as the event callback, so the same lookup serves the first frame and
    /// every later change.
    /// </summary>
    private void SetShaderProperty(DisplayLayerType layer, DisplayModeType mode)
    {
        ColorScheme scheme = UI_Manager.Instance.MasterStateColorSchemes.GetScheme(layer, mode);
        // A layer and mode pair without its own scheme still gets colours from the default scheme.
        if (scheme == null)
        {
            scheme = UI_Manager.Instance.DefaultColorScheme;
        }

        Shader.SetGlobalColor(_borderPrimaryId, scheme.BorderPrimary.Color);
        Shader.SetGlobalColor(_borderSecondaryId, scheme.BorderSecondary.Color);
        Shader.SetGlobalColor(_primaryId, scheme.Primary.Color);
        Shader.SetGlobalColor(_secondaryId, scheme.Secondary.Color);
        Shader.SetGlobalColor(_ternaryId, scheme.Ternary.Color);
    }
}
