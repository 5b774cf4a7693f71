namespace Prosper
{
    /// <summary>
    /// Operation codes under this name; the values are OperationCode's.
    /// </summary>
    public static class StarborneOperationCode
    {
        public const OperationCode GetPlayerProfile = OperationCode.GetPlayerProfile;
    }
}
