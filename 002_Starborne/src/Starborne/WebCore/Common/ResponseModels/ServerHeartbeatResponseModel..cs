namespace Starborne.WebCore.Common.ResponseModels
{
   #region Using Directives

   using System;

   #endregion // Using Directives

   /// <summary>
   /// This response model is used with the endpoint a server sends its heartbeat to.
   /// </summary>
   public class ServerHeartbeatResponseModel
   {
      #region Public Properties

      /// <summary>
      /// TimeAcknowledged is the time the heartbeat was acknowledged; no time zone kind is fixed by
      /// this model.
      /// </summary>
      public DateTime TimeAcknowledged { get; set; }

      #endregion // Public Properties
   }
}
