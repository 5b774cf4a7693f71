using Prosper;

namespace Starborne.Client.Components.Network.ResponseCodes
{
    /// <summary>
    /// The result codes of an operation response under this name; the values are ResponseCode's.
    /// </summary>
    public static class ReturnCodes
    {
        public const short OK = (short)ResponseCode.OK;
    }
}
