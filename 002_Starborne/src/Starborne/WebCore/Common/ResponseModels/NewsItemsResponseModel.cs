namespace Starborne.WebCore.Common.ResponseModels
{
   #region Using Directives

   using System.Collections.Generic;

   #endregion

   /// <summary>
   /// This response model contains information about NewsItems
   /// </summary>
   public class NewsItemsResponseModel
   {
      #region Public Properties

      /// <summary>
      /// Collection form of the same news items; the list form uses an array instead.
      /// </summary>
      public ICollection<NewsItemResponseModel> NewsItems { get; set; }

      #endregion Public Properties
   }
}
