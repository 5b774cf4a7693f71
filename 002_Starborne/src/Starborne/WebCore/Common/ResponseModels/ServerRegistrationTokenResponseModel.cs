namespace Starborne.WebCore.Common.ResponseModels
{
   #region Using Directives

   using System;

   #endregion
   /// <summary>
   /// This response model is used to display registration tokens to clients.
   /// </summary>
   public class ServerRegistrationTokenResponseModel
   {
      #region Public Properties

      /// <summary>
      /// A unique value assigned to each individual Server Registration Token, which is distinct from the token the server looks for.
      /// </summary>
      public Int32 Id { get; set; }

      /// <summary>
      /// When has the token been created.
      /// </summary>
      public DateTime DateCreated { get; set; }

      /// <summary>
      /// The unique global token, used when registering a server to the Master Server.
      /// </summary>
      public Guid Token { get; set; }

      /// <summary>
      /// The type of game the server should launch with - therefore a token can be locked to a w-server, s-server or m-server.
      /// </summary>
      public GameType GameType { get; set; }

      /// <summary>
      /// The token may have a limited lifetime, after this has occurred, it can now longer be used for registration - it will expire.
      /// </summary>
      public DateTime? DateExpires { get; set; }

      #endregion
   }
}
