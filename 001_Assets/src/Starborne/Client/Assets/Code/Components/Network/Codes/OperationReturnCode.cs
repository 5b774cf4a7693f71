namespace Prosper
{
    /// <summary>
    /// The result codes of an operation response under this name; the values are ResponseCode's.
    /// </summary>
    public static class OperationReturnCode
    {
        public const short Success = (short)ResponseCode.Success;
    }
}
