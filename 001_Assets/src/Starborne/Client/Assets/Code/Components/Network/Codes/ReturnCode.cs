namespace Prosper
{
    /// <summary>
    /// The result codes of an operation response (OperationResponse.ReturnCode) under this name; the values are ResponseCode's.
    /// </summary>
    public static class ReturnCode
    {
        public const short OK = (short)ResponseCode.OK;
        public const short Ok = (short)ResponseCode.Ok;
        public const short Success = (short)ResponseCode.Success;
        public const short OperationDenied = (short)ResponseCode.OperationDenied;
        public const short HOLD = (short)ResponseCode.HOLD;
        public const short PlayerNameTaken = (short)ResponseCode.PlayerNameTaken;
    }
}
