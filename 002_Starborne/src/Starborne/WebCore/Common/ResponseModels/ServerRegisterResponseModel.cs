namespace Starborne.WebCore.Common.ResponseModels
{
   #region Using Directives

   using System;

   #endregion // Using Directives

   /// <summary>
   /// This response model is used with a endpoint when registering a server.
   /// </summary>
   public class ServerRegisterResponseModel
   {
      #region Public Properties

      /// <summary>
      /// Unique identification value for the server across the entire infrastructure.
      /// </summary>
      public Guid ServerId { get; set; }

      /// <summary>
      /// The email of the account linked with the server.
      /// </summary>
      public String Email { get; set; }

      /// <summary>
      /// The gametype the server should launch with. -> Becomes part of scriptload
      /// </summary>
      public GameType GameType { get; set; }

      /// <summary>
      /// ClientId is carried back to the server after registration with its server id, email and
      /// game type; the token binding model sends a client id when a server signs in.
      /// </summary>
      public String ClientId { get; set; }

      #endregion
   }
}
