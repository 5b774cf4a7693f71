namespace Starborne.WebCore.Common.BindingModels
{
   #region Using Directives

   using System;
   using System.ComponentModel.DataAnnotations;

   #endregion

   /// <summary>
   /// This binding model is used when registrering a player on the web portal and ingame.
   /// </summary>
   public class RegisterPlayerBindingModel
   {
      #region Public Properties

      /// <summary>
      /// The email address to register with.
      /// </summary>
      [Required]
      public String Email { get; set; }

      /// <summary>
      /// The password of the account, to log in with.
      /// </summary>
      [DataType(DataType.Password)]
      [Required]
      public String Password { get; set; }

      /// <summary>
      /// A confirmed password to ensure no mistakes have been made upon registration.
      /// </summary>
      [DataType(DataType.Password)]
      [Required]
      public String ConfirmPassword { get; set; }

      #endregion
   }
}
