namespace Starborne.WebCore.Common.ResponseModels
{
   #region Using Directives


   #endregion // Using Directives

   /// <summary>
   /// This response model is supposed to be used when no response is expected for a service request.
   /// </summary>
   public class EmptyResponseModel
   {
   }
}
