namespace Starborne.Shared.WebCore.BindingModels
{
   #region Using Directives

   using System.ComponentModel.DataAnnotations;

    #endregion

    /// <summary>
    /// Used when getting bundle informations.
    /// </summary>
    public class GetOfferBindingModel
    {
        #region Public Properties

        /// <summary>
        /// Id selects the offer whose details are requested.
        /// </summary>
        public int Id { get; set; }

        #endregion
    }
}
