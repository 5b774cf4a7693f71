namespace Prosper
{
    /// <summary>
    /// Operation codes under this name; the values are OperationCode's.
    /// </summary>
    public static class OpCode
    {
        public const OperationCode GetPrestigeRankings = OperationCode.GetPrestigeRankings;
        public const OperationCode GetGlobalEmpireRankings = OperationCode.GetGlobalEmpireRankings;
        public const OperationCode RequestPurchasePlatSpending = OperationCode.RequestPurchasePlatSpending;
    }
}
