namespace Prosper
{
    /// <summary>
    /// Event codes under this name; the values are EventCode's.
    /// </summary>
    public static class StarborneEventCode
    {
        public const EventCode UpdateProfileAchievements = EventCode.UpdateProfileAchievements;
    }
}
