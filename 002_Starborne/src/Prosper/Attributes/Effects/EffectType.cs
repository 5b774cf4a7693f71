/*
 * Three ways an effect applies, numbered 0 to 2. Add, Multiply and Percentage are aliases that
 * share those values.
 */
namespace Prosper.Attributes.Effects
{
	public enum EffectType
	{
		Modifier,
		Multiplier,
		PercentageModifier,
		Add = Modifier,
		Multiply = Multiplier,
		Percentage = PercentageModifier
	}
}
