namespace Assets.UI_Resources.UI_Scripts.Panels
{
    /// <summary>
    /// The sub panels of the cell content panel.
    /// </summary>
    public enum SubPanelType
    {
        Fleets,
        Hangar,
        Visitors,
        StationDetails,
        OutpostDetails,
        Cards,
        Orders
    }
}
