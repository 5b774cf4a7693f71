namespace Starborne.WebCore.Common.ResponseModels
{
   #region Using Directives

   using System;

   #endregion

   /// <summary>
   /// This test response model was used from the beginning of the web core, But currently has no use other than testing the joker/serialiser.
   /// </summary>
   public class TestResponseModel
   {
      #region Public Properties

      /// <summary>
      /// Only the Name property is carried, so a serialiser round trip of this type checks a single
      /// string value.
      /// </summary>
      public String Name { get; set; }

      #endregion
   }
}
