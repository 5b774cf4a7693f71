namespace Starborne.WebCore.Common.BindingModels
{
    #region Using Directives

   using System;
   using System.ComponentModel.DataAnnotations;
   using Starborne.WebCore.Common.ResponseModels;
   using Starborne.WebCore.Common.BindingModels;

   #endregion // Using Directives

   /// <summary>
   /// A binding model used when connecting to the game server.
   /// </summary>
   public class PlayerVerifyJoinTokenBindingModel
   {
      #region Public Properties

      /// A player id is a unique identifier for a player, which is too large, and immutable in comparison to emailaddress - but it is globally unique.
      /// Used to find the correct avatar and inventory when joining.
      [Required]
      public Guid PlayerId { get; set; }

      /// <summary>
      /// A join token is the unique identificator not persistent in the database, but for the purpose of joining only.
      /// </summary>
      [Required]
      public Guid PlayerJoinToken { get; set; }
      
      /// <summary>
      /// What role is the player gaining.
      /// </summary>
      [Required]
      public RoleType PlayerJoinRole { get; set; }

      #endregion Public Properties
   }
}
