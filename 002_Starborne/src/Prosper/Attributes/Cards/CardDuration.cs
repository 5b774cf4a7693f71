namespace Prosper.Attributes.Cards
{
	public enum CardDuration
	{
		Permanent,
		Timed,
		Charged,
		Consumed,
		None = Permanent
	}
}
