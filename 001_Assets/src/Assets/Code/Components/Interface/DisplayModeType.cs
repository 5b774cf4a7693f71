namespace Assets.Code.Components.Interface
{
    /// <summary>
    /// The display modes a map layer can show; the values run 0..n-1 because arrays and toggles
    /// are indexed by them.
    /// </summary>
    public enum DisplayModeType
    {
        StandardMode,
        ExplorationMode,
        ResourceMode,
        PoliticalMode
    }
}
