/*
 * Describes a commander pack: its name, description, icon, cost, promo text and time, and the ids
 * of its cards, caches and vanity entries. GlobalInventoryBundlePackage pairs one with cache
 * objects.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Starborne.Commons.Entities.GlobalInventory
{
    public class GlobalInventoryCommanderPack : AEntity<int>
	{
		/// <summary>
		/// DefaultValueAttribute is metadata only and does not initialize the property, so it
		/// starts as null.
		/// </summary>
		[DefaultValue("")]
		public string Name { get; set; }

		[DefaultValue("")]
		public string Description { get; set; }

		public int IconType { get; set; }

		public int Cost { get; set; }

		[DefaultValue("")]
		public string Promo { get; set; }

		public long PromoTime { get; set; }

		public ICollection<int> CardIds { get; set; }

		public ICollection<int> CacheIds { get; set; }

	    public ICollection<int> VanityTableIds { get; set; }
        public ICollection<string> VanityItemIds { get; set; }
    }
	
	
	public class GlobalInventoryBundlePackage
	{
		public GlobalInventoryCommanderPack Bundle;
		public Caches.ACache[] Caches;
	}
}
