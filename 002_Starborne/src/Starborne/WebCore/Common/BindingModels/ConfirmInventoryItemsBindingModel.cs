namespace Starborne.WebCore.Common.BindingModels
{
   #region Using Directives

   using System;
   using System.ComponentModel.DataAnnotations;

   #endregion

   /// <summary>
   /// This binding model is used to confirm items are delivered - an alternative to acknowledgement.
   /// </summary>
   public class ConfirmInventoryItemsBindingModel
   {
      #region Public Properties

      /// <summary>
      /// The inventory item ids of the items that we want to confirm.
      /// </summary>
      [Required]
      public Int32[] ItemIds { get; set; }

      #endregion
   }
}
