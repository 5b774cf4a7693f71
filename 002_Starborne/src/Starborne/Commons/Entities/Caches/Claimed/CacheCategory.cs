/*
 * Cache categories: Achievement 0, Inventory 1, Unclaimed 2.
 */
namespace Starborne.Commons.Entities.Caches.Claimed
{
	public enum CacheCategory { Achievement, Inventory,
 Unclaimed }
}
