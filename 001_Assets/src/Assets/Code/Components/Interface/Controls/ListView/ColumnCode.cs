namespace Assets.Code.Components.Interface.Controls.ListView
{
    /// <summary>
    /// Identifies the piece of data a list view column shows and sorts by.
    /// </summary>
    public enum ColumnCode
    {
        Name,
        Type,
        Size,
        Location,
        Supplier,
        ETA,
        Experience,
        Upkeep,
        Cards,
        Influence,
        Slots,
        Metal,
        Gas,
        Crystal,
        Labor,
        Resources,
        BuildingQueueETA,
        ShipQueueETA,
        Rank,
        Role,
        Points,
        PlayerName,
        Alliance,
        Avatar,
        InvitedBy,
        LastConnection,
        Actions,
        Claim,
        StrategicPoints,
        Capital,
        Attack,
        Defense,
        Loot,
        Mission,
        Color,
        Unfold
    }
}
