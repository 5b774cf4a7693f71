namespace Prosper.Commons.Enums
{
    /// <summary>
    /// The result codes of an operation response under this name; the values are ResponseCode's.
    /// </summary>
    public static class GenericReturnCode
    {
        public const short Ok = (short)ResponseCode.Ok;
    }
}
