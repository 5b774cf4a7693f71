namespace Prosper.Attributes.Cards
{
	public enum CardType
	{
		Attachment,
		Consumable,
		Commodity,
		Module,
		Attachable = Attachment
	}
}
