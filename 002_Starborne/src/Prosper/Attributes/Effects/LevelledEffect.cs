namespace Prosper.Attributes.Effects
{
	using System.Collections.Generic;

	using Prosper.Attributes.RestrictionsConditions;
	using Prosper.Commons.Attributes.Calculators;

	/// <summary>
	/// An effect as written in the rules, whose modifier grows with level: the calculation method
	/// applied to Base, the level and parameters A and B, as for ScalingAttribute. toEffect gives
	/// the plain Effect at one level; the conditions list is shared with it, not copied.
	/// </summary>
	public class LevelledEffect
	{
		public LevelledEffect()
		{
			this.Conditions = new List<ICondition>();
		}

		public EffectTarget Target { get; set; }
		public EffectType Type { get; set; }
		public EffectRange Range { get; set; }
		public EffectCoverage Coverage { get; set; }

		public Attrib TargetAttribute { get; set; }

		public double Base { get; set; }
		public double ParameterA { get; set; }
		public double ParameterB { get; set; }
		public AttributeMethod CalculationMethod { get; set; }

		public List<ICondition> Conditions { get; set; }

		private double GetValueAt(int level)
		{
			return EffectCalculators.ValueOf(CalculationMethod, Base, (double)level, ParameterA, ParameterB);
		}

		public Effect toEffect(int level)
		{
			return toEffect(level, 1);
		}

		/// <summary>
		/// The value at the level is multiplied by baseModifier. Example: 2 at this level with a
		/// base modifier of 1.5 gives a modifier of 3.
		/// </summary>
		public Effect toEffect(int level, double baseModifier)
		{
			return new Effect
			{
				Target = Target,
				Type = Type,
				Range = Range,
				Coverage = Coverage,
				TargetAttribute = TargetAttribute,
				Modifier = GetValueAt(level) * baseModifier,
				Conditions = Conditions
			};
		}
	}
}
