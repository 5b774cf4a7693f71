namespace Starborne.WebCore.Common.ResponseModels
{
   #region Using Directives

   using System.Collections.Generic;
   using System.ComponentModel.DataAnnotations;

   #endregion // Using Directives

   /// <summary>
   /// This response model is used when fetching avatars for a player, which are special in that they're a combination of inventory and indices.
   /// </summary>
   public class PlayerAllowedAvatarsResponseModel
   {
      #region Public Properties

      /// <summary>
      /// A collection of sprite indices that the player can select as an avatar.
      /// </summary>
      public ICollection<AvatarImageItemResponseModel> Images { get; set; }

      #endregion // Public Properties
   }
}
