/*
 * Tags a class with its EventCode, stored as a byte in ACodeAttribute.Code.
 */
using Prosper;

namespace Starborne.Shared.Commons.Responses.Attributes
{
    public class EventCodeAttribute : ACodeAttribute
    {
        public EventCodeAttribute ()
        {
        }

        public EventCodeAttribute ( EventCode eventCode ) : base( (byte) eventCode )
        {
        }
    }
}
