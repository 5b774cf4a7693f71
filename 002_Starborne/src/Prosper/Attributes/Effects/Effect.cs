/*
 * Describes one effect: a numeric Modifier of a given Type applied to one TargetAttribute of a
 * Target, with range, coverage, conditions and a short display string.
 */
namespace Prosper.Attributes.Effects
{
	using System;
	using System.Collections.Generic;

	using MongoDB.Bson;
	using MongoDB.Bson.Serialization.Attributes;

	using Prosper.Attributes.RestrictionsConditions;

	public class Effect
	{
		public virtual double Modifier { get; set; }

		/// <summary>
		/// Conditions starts empty, and the stat code counts an effect with no conditions as always
		/// valid.
		/// </summary>
		public Effect()
		{
			this.Conditions = new List<ICondition>();
		}

		public EffectTarget Target { get; set; }
		public EffectType Type { get; set; }
		public EffectRange Range { get; set; }
		public EffectCoverage Coverage { get; set; }

		public Attrib TargetAttribute { get; set; }

		public override string ToString()
		{
			var retVal = "";
			// Modifier picks its precision by size: 25 gives +25, 1 gives +1, 2.5 gives +2.5 and
			// 0.25 gives +0.2500. P scales by 100, so 0.15 shows as about +15%. Any other type
			// returns an empty string.
			if (Type == EffectType.Modifier)
			{
				string val;
				if (System.Math.Abs(Modifier) > 10 || System.Math.Abs(Modifier) == 1) val = Modifier.ToString("F0");
				else if (System.Math.Abs(Modifier) > 1) val = Modifier.ToString("F1");
				else val = Modifier.ToString("F4");

				retVal = string.Format("{0}{1}", Modifier >= 0 ? "+" : "", val);
			}
			else if (Type == EffectType.Multiplier)
			{
				retVal = "x" + Modifier;
			}
			else if (Type == EffectType.PercentageModifier)
			{
				retVal = (Modifier >= 0 ? "+" : "") + Modifier.ToString("P");
			}
			return retVal;
		}
		public List<ICondition> Conditions { get; set; }
	}
}
