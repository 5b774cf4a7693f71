namespace Starborne.WebCore.Common.BindingModels
{
   #region Using Directives

   using System;
   using System.ComponentModel.DataAnnotations;

   #endregion Using Directives

   /// <summary>
   /// This binding model is used when querying the news items from the database
   /// </summary>
   public class GetNewsItemsBindingModel
   {
      #region Public Properties

      /// <summary>
      /// Both values are ints and always bind, 0 when missing, so Required never rejects them.
      /// </summary>
      [Required]
      public Int32 Amount { get; set; }

      [Required]
      public Int32 StartingFrom { get; set; }

      #endregion
   }
}
