namespace Prosper.Attributes.Effects
{
	public enum EffectType
	{
		Modifier,
		Multiplier,
		PercentageModifier
	}
}
