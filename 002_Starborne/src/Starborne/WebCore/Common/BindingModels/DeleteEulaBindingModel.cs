namespace Starborne.WebCore.Common.BindingModels
{
   #region Using Directives

   using System;
   using System.ComponentModel.DataAnnotations;

   #endregion // Using Directives

   /// <summary>
   /// This binding model is used when deleting a EULA from the database.
   /// </summary>
   public class DeleteEulaBindingModel
   {
      #region Public Properties

      /// <summary>
      /// A missing EulaId binds as 0 despite Required, so the deletion targets id 0.
      /// </summary>
      [Required]
      public Int32 EulaId { get; set; }

      #endregion
   }
}
