namespace Starborne.WebCore.Common.ResponseModels
{
   #region Using Directives

   using System;

   #endregion

   /// <summary>
   /// Response model used to return EULA information to clients
   /// </summary>
   public class EulaInformationResponseModel
   {
      #region Public Properties

      /// <summary>
      /// EulaId identifies the agreement whose acceptance state and text are reported alongside it.
      /// </summary>
      public Int32 EulaId { get; set; }
      public Boolean HasAccepted { get; set; }
      public String EulaContent { get; set; }

      #endregion
   }
}
