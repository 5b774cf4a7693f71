namespace Assets.Code.Components.Interface
{
    /// <summary>
    /// The map layers, one per zoom level; the values run 0..n-1 because arrays are indexed by
    /// them.
    /// </summary>
    public enum DisplayLayerType
    {
        GodLayer,
        AllianceLayer,
        WarMapLayer,
        BoardLayer,
        StationLayer
    }
}
