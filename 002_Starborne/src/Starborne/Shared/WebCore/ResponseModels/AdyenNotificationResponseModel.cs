/*
 * Flat data carrier for one received notification record. It holds its ids, a live flag, an event
 * code, a processing state, a remark, and the received and changed timestamps.
 */
namespace Starborne.Shared.WebCore.ResponseModels
{
    #region Using Directives

    using System;

    #endregion Using Directives

    public class AdyenNotificationResponseModel
    {
        public Int32 Id { get; set; }
        public Int32 RequestId { get; set; }
        public Boolean IsLive { get; set; }

        public AdyenNotificationEventCode EventCode { get; set; }
        public AdyenNotificationState State { get; set; }
        public String Remark { get; set; }
        public DateTime DateReceived { get; set; }
        public DateTime DateChanged { get; set; }
    }
}
