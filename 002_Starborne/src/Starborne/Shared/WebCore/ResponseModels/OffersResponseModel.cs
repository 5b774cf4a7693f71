/*
 * Wraps the bundle offers in a collection of OfferResponseModel.
 */
using System.Collections.Generic;

namespace Starborne.Shared.WebCore.ResponseModels
{
    public class OffersResponseModel
    {
        public ICollection<OfferResponseModel> BundleOffers { get; set; }
    }
}
