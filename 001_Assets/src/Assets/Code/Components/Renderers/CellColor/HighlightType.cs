namespace Assets.Code.Components.Renderers.CellColor
{
    /// <summary>
    /// What a highlighted area belongs to; HighlightPainter uses the value as the colour index.
    /// </summary>
    public enum HighlightType
    {
        Station,
        Outpost,
        Probe
    }
}
