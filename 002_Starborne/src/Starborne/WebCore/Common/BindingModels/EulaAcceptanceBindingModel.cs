namespace Starborne.WebCore.Common.BindingModels
{
   #region Using Directives

   using System;
   using System.ComponentModel.DataAnnotations;

   #endregion // Using Directives

   /// <summary>
   /// This binding model is used, to accept a EULA, and is posted to the GameServers
   /// </summary>
   /// <remarks>
   /// The EulaId, is found on the login screen and with several endpoints used by the launcher.
   /// </remarks>
   public class EulaAcceptanceBindingModel
   {
      #region Public Properties

      /// <summary>
      /// The EULA id that the player is accepting.
      /// </summary>
      [Required]
      public Int32 EulaId { get; set; }

      #endregion
   }
}
