namespace Assets.UI_Resources.UI_Scripts.Panels
{
    /// <summary>
    /// The pages of the alliance panel, picked by whether the player is in an alliance and whose
    /// alliance is shown.
    /// </summary>
    public enum AllianceViewStateType
    {
        NotInAlliance,
        ViewingOwnAlliance,
        ViewingAllianceProfile,
        InAllianceViewingAllianceProfile
    }
}
