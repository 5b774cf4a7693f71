/*
 * Inventory item models sharing an Id. Packs add nothing more, while vanity items add a name, a
 * description and an icon.
 */
namespace Starborne.Shared.WebCore.ResponseModels
{
    public abstract class InventoryItemResponseModel
    {
        public int Id { get; set; }
    }

    public class PackResponseModel : InventoryItemResponseModel
    {
    }

    public class VanityItemResponseModel : InventoryItemResponseModel
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string Icon { get; set; }
    }
}
