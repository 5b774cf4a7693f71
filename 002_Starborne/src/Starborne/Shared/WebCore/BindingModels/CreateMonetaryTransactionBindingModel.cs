namespace Starborne.Shared.WebCore.BindingModels
{
    #region Using Directives

    using System;
    using System.ComponentModel.DataAnnotations;
    using Newtonsoft.Json;

    #endregion Using Directives

    /// <summary>
    /// Binding model used to create a monetary transaction
    /// </summary>
    public class CreateMonetaryTransactionBindingModel
    {
        /// <summary>
        /// Required.Always makes Json.NET throw when offerId is absent, which the DataAnnotations
        /// attribute alone cannot catch for a non-nullable int.
        /// </summary>
        [Required]
        [JsonProperty(Required = Required.Always)]
        public Int32 OfferId { get; set; }
    }
}
