namespace Starborne.WebCore.Common.BindingModels
{
   #region Using Directives

   using System;
   using System.ComponentModel.DataAnnotations;

   #endregion

   /// <summary>
   /// This binding model is used to fetch a specific This binding model is used in the Web and Socket Server context for getting an account based on their id
   /// </summary>
   public class GetUserBindingModel
   {
      #region Public Properties

      /// <summary>
      /// The unique identification value of the specific account to fetch.
      /// </summary>
      [Required]
      public Guid Id { get; set; }

      #endregion
   }
}
