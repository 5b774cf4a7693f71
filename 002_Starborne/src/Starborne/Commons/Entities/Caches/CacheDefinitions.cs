/*
 * Byte-backed cache rarities, Steel at 0 through Gold at 4, plus the kinds of cache.
 */
namespace Starborne.Commons.Entities.Caches
{
	public enum CacheRarity : byte { Steel, Carbon, Bronze, Silver, Gold }

	public enum CacheType : byte
	{
		Resource, Relic, BlackMarket, Lunar, Martian, Terran,
		Event, SkirmishEvent, SentryEvent, HarvestEvent, LocalEvent,
		TradeGoods, StoreBundle, Battlespoils
	}
}
