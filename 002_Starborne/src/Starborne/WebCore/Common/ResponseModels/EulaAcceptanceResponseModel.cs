namespace Starborne.WebCore.Common.ResponseModels
{
   #region Using Directives


   #endregion // Using Directives
   /// <summary>
   /// This response model is used after the EULA accepting JSON call.
   /// </summary>
   public class EulaAcceptanceResponseModel
   {
   }
}
