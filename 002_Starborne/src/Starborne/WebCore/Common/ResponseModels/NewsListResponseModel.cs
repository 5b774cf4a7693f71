namespace Starborne.WebCore.Common.ResponseModels
{
   #region Using Directives


   #endregion

   /// <summary>
   /// A list of newsitems, typically used with the clients.
   /// </summary>
   public class NewsListResponseModel
   {
      #region Public Properties

      /// <summary>
      /// Plain array form of a news list; it may be null when nothing was returned.
      /// </summary>
      public NewsItemResponseModel[] NewsItems { get; set; }

      #endregion
   }
}
