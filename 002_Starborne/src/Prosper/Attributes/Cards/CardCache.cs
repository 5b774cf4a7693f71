namespace Prosper.Attributes.Cards
{
	/// <summary>
	/// A cache of cards, registered as a BSON and wire type so it can be sent as it is.
	/// </summary>
	public class CardCache : AObject
	{
	}
}
