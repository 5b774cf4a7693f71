/*
 * Inventory contents as a collection of item models such as packs or vanity items.
 */
using System.Collections.Generic;

namespace Starborne.Shared.WebCore.ResponseModels
{
    public class InventoryResponseModel
    {
        public ICollection<InventoryItemResponseModel> Items { get; set; }
    }
}
