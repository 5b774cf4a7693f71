namespace Starborne.WebCore.Common.BindingModels
{
    #region Using Directives

    using System;
    using System.ComponentModel.DataAnnotations;
    using Newtonsoft.Json;

   #endregion

   /// <summary>
   /// This binding model is used in the Web and Socket Server context for deleting an account
   /// </summary>
   public class DeleteAccountBindingModel
   {
      #region Public Properties

      /// <summary>
      /// The user id of the account to delete.
      /// </summary>
      [JsonProperty(Required = Required.Always)]
      public Guid UserId { get; set; }

      #endregion
   }
}
