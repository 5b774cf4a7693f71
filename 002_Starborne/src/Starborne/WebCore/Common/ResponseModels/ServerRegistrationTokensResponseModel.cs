namespace Starborne.WebCore.Common.ResponseModels
{
   #region Using Directives

   using System.Collections.Generic;

   #endregion

   /// <summary>
   /// This response model is used to return multiple server registration tokens.
   /// </summary>
   public class ServerRegistrationTokensResponseModel
   {
      #region Public Properties

      /// <summary>
      /// Holds many registration tokens; may be null when the response has none.
      /// </summary>
      public ICollection<ServerRegistrationTokenResponseModel> Tokens { get; set; }

      #endregion 
   }
}
