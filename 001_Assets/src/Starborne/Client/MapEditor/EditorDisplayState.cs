namespace Starborne.Client.MapEditor
{
    /// <summary>
    /// What the map editor shows; EditorStateHandler.ToggleState steps through the values in
    /// this order and wraps from Zones back to Systems.
    /// </summary>
    public enum EditorDisplayState
    {
        Sectors,
        Systems,
        Zones
    }
}
