namespace Starborne.WebCore.Common.BindingModels
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;

   #endregion // Using Directives

   /// <summary>
   /// A collection of avatars with a name and a source sprite, that the player has available to be used.
   /// </summary>
   public class GetPlayerAvatarInventoryBindingModel
   {
      #region Public Properties

      /// <summary>
      /// The global id of the player
      /// </summary>
      [Required]
      public Guid PlayerId { get; set; }
      /// <summary>
      /// The server can send a set of default sprite sheet indices as options for the players default avatars.
      /// </summary>
      public ICollection<String> DefaultServerAllowedAvatarIds { get; set; }

      #endregion // Public Properties
   }
}
