namespace Assets.UI_Resources.UI_Scripts.Panels
{
    /// <summary>
    /// The sub panels of the alliance panel, one per AAllianceSubPanel; None marks a page entry
    /// that has no sub panel.
    /// </summary>
    public enum AllianceSubPanelType
    {
        None,
        Overview,
        Members,
        Roles,
        Relations,
        Recruitment,
        ReceivedInvites,
        ViewAlliances,
        NewAlliance
    }
}
