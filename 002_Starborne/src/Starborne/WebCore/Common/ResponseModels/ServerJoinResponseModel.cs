namespace Starborne.WebCore.Common.ResponseModels
{
   #region Using Directives

   using System;

   #endregion // Using Directives

   /// <summary>
   /// This response model is used when connecting a client to a gameserver, with a join token, or in the case
   /// of a server, an invite to a certain player account.
   /// </summary>
   public class ServerJoinResponseModel
   {
      #region Public Properties

      /// <summary>
      /// The global identity of the player account we've been connecting with.
      ///
      /// </summary>
      public Guid PlayerIdGlobal { get; set; }

      /// <summary>
      /// PlayerJoinToken is the token that is later sent back as PlayerJoinToken in the join
      /// verification binding model.
      /// </summary>
      public Guid PlayerJoinToken { get; set; }

      #endregion // Public Properties
   }
}
