/*
 * Tags a class with an OperationCode stored as a byte. Omitting the argument gives
 * RequestCurrentTime.
 */
using Prosper;

namespace Starborne.Shared.Commons.Responses.Attributes
{
    public class OperationCodeAttribute : ACodeAttribute
    {
        public OperationCodeAttribute ( OperationCode operationCode = OperationCode.RequestCurrentTime )
            : base( (byte) operationCode )
        {
        }
    }
}
