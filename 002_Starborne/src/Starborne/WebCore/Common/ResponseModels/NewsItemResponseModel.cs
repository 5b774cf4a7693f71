namespace Starborne.WebCore.Common.ResponseModels
{
   #region Using Directives

   using System;

   #endregion

   /// <summary>
   /// This response model is used to reveal information about NewsItems from the db.
   /// </summary>
   public class NewsItemResponseModel
   {
      #region Public Properties

      /// <summary>
      /// Id identifies the news item; IsEnabled is carried so callers can hide disabled items
      /// themselves.
      /// </summary>
      public Int32 Id { get; set; }

      // Meta data.
      public DateTime DateCreated { get; set; }
      // End of meta data.

      public String Title { get; set; }
      public String Content { get; set; }
      public Boolean IsEnabled { get; set; }

      #endregion
   }
}
