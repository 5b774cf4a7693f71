namespace Starborne.WebCore.Common.ResponseModels
{
   #region Using Directives

   using System;

   #endregion // Using Directives

   /// <summary>
   /// This response model is used for many API calls to represent a EULA.
   /// </summary>
   public class EulaResponseModel
   {
      #region Public Properties

      /// <summary>
      /// Id is the value clients send back in the EULA binding models to query, accept or delete
      /// this agreement.
      /// </summary>
      public Int32 Id { get; set; }

      // Meta data.
      public DateTime DateCreated { get; set; }
      public DateTime DateChanged { get; set; }
      // End of meta data.

      public String Content { get; set; }

      #endregion
   }
}
