/*
 * Names what a card attaches to. PlayerStation shares Station's value 2, and Core is set to 3
 * explicitly.
 */
namespace Prosper.Attributes.Cards
{
	public enum CardAttachmentGroup
	{
		None,
		Fleet,
		Station,
		PlayerStation = Station,
		Core = 3
	}
}
