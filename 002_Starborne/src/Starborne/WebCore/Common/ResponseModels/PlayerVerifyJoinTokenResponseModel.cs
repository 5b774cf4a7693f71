namespace Starborne.WebCore.Common.ResponseModels
{
   #region Using Directives

   using System;

   #endregion // Using Directives

   /// <summary>
   /// This response model is used with a endpoint when logging into a gameserver.
   /// </summary>
   public class PlayerVerifyJoinTokenResponseModel
   {
      #region Public Properties

      /// <summary>
      /// The global id of the player.
      /// </summary>
      public Guid PlayerId { get; set; }

      /// <summary>
      /// The roles the player has.
      /// </summary>
      public String[] Roles { get; set; }

      #endregion Public Properties
   }
}
