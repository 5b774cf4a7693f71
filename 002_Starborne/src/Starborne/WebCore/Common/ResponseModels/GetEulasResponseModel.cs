namespace Starborne.WebCore.Common.ResponseModels
{
   #region Using Directives

   using System.Collections.Generic;

   #endregion

   /// <summary>
   ///   Streamlined response model that is used with many Eula endpoints.
   /// </summary>
   public class GetEulasResponseModel
   {
      #region Public Properties

      /// <summary>
      /// The collection may be null when the response carries no list, so iterate only after a null
      /// check.
      /// </summary>
      public ICollection<EulaResponseModel> EulaList { get; set; }

      #endregion
   }
}
