using Prosper;
using Starborne.Shared.Commons.Responses;
using Starborne.Shared.Commons.Responses.Attributes;

namespace Starborne.Commons.Responses
{
    /// <summary>
    /// Base for responses the server sends as events; the event code is read from the
    /// EventCodeAttribute on the concrete type.
    /// </summary>
    public abstract class AEventResponse : AResponse<EventCode, EventCodeAttribute>
    {
        /// <summary>
        /// A subclass without its own EventCodeAttribute has no code and throws here.
        /// </summary>
        public override EventCode Code
        {
            get { return (EventCode) CodeAttribute.Code; }
        }
    }
}
