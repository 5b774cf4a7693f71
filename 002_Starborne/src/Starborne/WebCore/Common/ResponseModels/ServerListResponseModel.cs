namespace Starborne.WebCore.Common.ResponseModels
{
   #region Using Directives

   using System;

   #endregion // Using Directives

   /// <summary>
   /// This response model is used to return a list of servers to a client.
   /// </summary>
   public class ServerListResponseModel
   {
      #region

      /// <summary>
      /// When was this data collected from the structure.
      /// </summary>
      public DateTime DateReceived { get; set; }

      /// <summary>
      /// The array of servers with information about their current states.
      /// </summary>
      public ServerModel[] Servers { get; set; }

      #endregion
   }
}
