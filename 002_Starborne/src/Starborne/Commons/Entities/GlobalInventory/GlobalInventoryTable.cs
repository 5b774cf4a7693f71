/*
 * A table with an integer id and a collection of weighted item entries.
 */
using System.Collections.Generic;

namespace Starborne.Commons.Entities.GlobalInventory
{
	public class GlobalInventoryTable
	{
		public int Id { get; set; }

	    public virtual ICollection<GlobalInventoryTableEntry> Items { get; set; }
    }
}
