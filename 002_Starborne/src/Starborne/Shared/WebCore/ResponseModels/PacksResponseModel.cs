/*
 * Wraps the available packs in a collection of PackResponseModel.
 */
using System.Collections.Generic;

namespace Starborne.Shared.WebCore.ResponseModels
{
    public class PacksResponseModel
    {
        public ICollection<PackResponseModel> Packs { get; set; }
    }
}
