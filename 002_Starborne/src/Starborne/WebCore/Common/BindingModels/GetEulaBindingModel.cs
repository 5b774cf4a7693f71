namespace Starborne.WebCore.Common.BindingModels
{
   #region Using Directives

   using System;
   using System.ComponentModel.DataAnnotations;

   #endregion // Using Directives

   /// <summary>
   /// This binding model is used when querying for information about a EULA
   /// </summary>
   public class GetEulaBindingModel
   {
      #region Public Properties

      /// <summary>
      /// Required on an int is always met, so a missing EulaId binds as 0.
      /// </summary>
      [Required]
      public Int32 EulaId { get; set; }

      #endregion
   }
}
