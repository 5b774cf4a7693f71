/*
 * Describes one purchasable offer: its name and text, how many bundles it grants, an integer cost
 * paired with a currency code, and the avatar images attached to it. It satisfies
 * ICurrencyCodeAndIntegerBasedCost through its Cost and Currency properties. Availability is
 * expressed through an enabled flag and an optional from/until window.
 */
using System;
using Starborne.Shared.WebCore.Utilities;
using Starborne.WebCore.Common.ResponseModels;

namespace Starborne.Shared.WebCore.ResponseModels
{
   #region Using Directives

   #endregion
   /// <summary>
   /// A response model for a bundle such as a wing, squad, notdeathstar, etc.
   /// </summary>
   public class OfferResponseModel : ICurrencyCodeAndIntegerBasedCost
   {
      #region Public Properties

      public int OfferId { get;set; }
      public DateTime DateCreated { get; set; }
      public DateTime DateChanged { get; set; }
      /// <summary>
      /// Both availability bounds are nullable, so either one may be left unset.
      /// </summary>
      public DateTime? DateAvailableFrom { get; set; }
      public DateTime? DateAvailableUntil { get; set; }
      public string Name { get; set; }
      public string Description { get; set; }
      public int AmountOfBundles { get; set; }
      public int Cost { get; set; }
      public string Currency { get; set; }
      public bool IsEnabled { get; set; }
      /// <summary>
      /// A client has both the one-per-player limit and the user's purchase flag on the same model.
      /// </summary>
      public bool IsLimitedToOnePerPlayer { get; set; }
      public bool IsHasBeenPurchasedByUser { get; set; }
      public AvatarImageResponseModel[] AvatarImages { get; set; }

      #endregion
   }
}
