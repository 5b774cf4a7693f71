namespace Assets.UI_Resources.UI_Scripts.Panels
{
    /// <summary>
    /// How a ProgressBar writes its value: "current/max", a percentage, or no text.
    /// </summary>
    public enum ProgressBarDisplayType
    {
        CurrentAndMax,
        Percentage,
        Empty
    }
}
