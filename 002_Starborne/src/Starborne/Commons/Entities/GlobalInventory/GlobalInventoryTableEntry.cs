/*
 * One table row: an item id with its integer weight.
 */
namespace Starborne.Commons.Entities.GlobalInventory
{
	public class GlobalInventoryTableEntry
	{
		public string ItemId { get; set; }
		public int Weight { get; set; }
	}
}
