using Assets.Code.Components.Interface.ScriptableObjects;

namespace Assets.UI_Resources.UI_Scripts
{
    /// <summary>
    /// The rest of UI_ColorSetterSingle: the colour scheme of the current display layer and mode.
    /// </summary>
    public partial class UI_ColorSetterSingle
    {
        protected ColorScheme GetApplicableColorScheme()
        {
            return UI_ColorSetter.CurrentScheme(null);
        }
    }
}
