/*
 * An item with a string id, name, description and integer weight, all freely settable.
 */
using System.ComponentModel;

namespace Starborne.Commons.Entities.GlobalInventory
{
    public class GlobalInventoryItem {

		public string Id { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		public int Weight { get; set; }

		public GlobalInventoryItem() { }
	}
}
