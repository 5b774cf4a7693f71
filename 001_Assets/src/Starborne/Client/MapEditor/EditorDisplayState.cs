namespace Starborne.Client.MapEditor
{
    /// <summary>
    /// What the map editor shows, in the order EditorStateHandler.ToggleState cycles through.
    /// </summary>
    public enum EditorDisplayState
    {
        Systems,
        Sectors,
        Zones
    }
}
