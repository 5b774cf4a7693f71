/*
 * Holds a card count and the tick value of when one was last received.
 */
using MongoDB.Bson.Serialization.Attributes;

namespace Prosper.Inventory
{
	public class CardEntry
	{
		public int Count;
		public long DateOfLastReceivedTicks;
		public CardEntry() { }
	}
}
