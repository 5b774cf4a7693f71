namespace Starborne.WebCore.Common.ResponseModels
{
   #region Using Directives


   using System;
   using Starborne.Shared.WebCore.ResponseModels;

   #endregion // Using Directives

   /// <summary>
   /// This response model is used specifically for the PlayerAllowedAvatarsResponseModel, also known as allowed avatar descriptors.
   /// </summary>
   public class AvatarImageItemResponseModel : InventoryItemResponseModel
   {
      #region Public Properties

      /// <summary>
      /// GroupId and Suffix together make the asset id returned by GetAssetId.
      /// </summary>
      public String GroupId { get; set; }
      public String Suffix { get; set; }

      #endregion // Public Properties

      #region Public Methods

      /// <summary>
      /// Builds the asset id as GroupId, an underscore, then Suffix, for example "ships" and "03"
      /// give "ships_03". A null part becomes an empty string, giving "_03".
      /// </summary>
      public String GetAssetId()
      {
         return String.Format("{0}_{1}", GroupId, Suffix);
      }

      #endregion // Public Methods
   }
}
