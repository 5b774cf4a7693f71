namespace Starborne.Shared.WebCore.BindingModels
{
   #region Using Directives

   using System;
   using System.ComponentModel.DataAnnotations;
    #endregion

    /// <summary>
    /// Used when making monetary transactions. Only used in the purchase colony from server.
    /// </summary>
    public class PurchasePackBindingModel
   {
      #region Public Properties

      /// <summary>
      /// OfferId selects which offer is being bought.
      /// </summary>
      public int OfferId { get; set; }

      #endregion
   }

   /// <summary>
   /// Used to give player(s) a pack
   /// </summary>
   public class GivePacksBindingModel
   {
      #region Public Properties

      public Guid PlayerId { get; set; }
      /// <summary>
      /// No range is enforced here, so zero or negative amounts reach the server unchanged.
      /// </summary>
      public Int32 AmountOfPacks { get; set; }

      #endregion
   }

   /// <summary>
   /// Used to spend packs
   /// </summary>
   public class SpendPackBindingModel
   {
      #region Public Constructors

      /// <summary>
      /// Spending defaults to one pack when a caller or the binder leaves AmountOfPacks unset.
      /// </summary>
      public SpendPackBindingModel()
      {
         AmountOfPacks = 1;
      }

      #endregion Public Constructors

      #region Public Properties

      /// <summary>
      /// Required on a Guid is always met, because a non-nullable Guid always has a value, even
      /// Guid.Empty.
      /// </summary>
      [Required]
      public Guid PlayerId { get; set; }
      /// <summary>
      /// The default of one comes from the constructor.
      /// </summary>
      public Int32 AmountOfPacks { get; set; }

      #endregion Public Properties
   }
}
