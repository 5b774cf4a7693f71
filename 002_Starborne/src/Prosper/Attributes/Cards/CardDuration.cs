/*
 * Card lifetimes with aliases. Without the explicit 4, Immediate would follow Infinite (0) and
 * become 1, which is Timed's value.
 */
namespace Prosper.Attributes.Cards
{
	public enum CardDuration
	{
		Permanent,
		Timed,
		Charged,
		Consumed,
		None = Permanent,
		Duration = Timed,
		Limited = Timed,
		Infinite = Permanent,
		Immediate = 4,
		Pending = 5,
		Pulse = 6
	}
}
