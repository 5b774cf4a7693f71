/*
 * Turns effects into attribute values. AStatCollection holds the shared rule: fold the effects
 * aimed at an attribute whose conditions hold in the context into a Modifier, apply it to the base
 * value and clamp. Subclasses supply only effects, context and base values. BaseStatCollection
 * uses stub base values and a new empty context, and StatCollection uses its three settable
 * properties.
 */
namespace Prosper.Attributes
{
	using System.Collections.Generic;
	using System.Linq;

	using MongoDB.Bson;
	using MongoDB.Bson.Serialization.Attributes;

	using Prosper.Attributes.Effects;
	using Prosper.Attributes.Effects.Context;

	using DravaRix;

	public class BaseStatCollection : AStatCollection, IStats
	{
		public IEnumerable<Effect> BaseEffects { get; set; }

		public double this[Attrib attribute]
		{
			get
			{
				return GetAttribute(attribute);
			}
		}

		public BaseStatCollection(IEnumerable<Effect> baseEffects)
		{
			this.BaseEffects = baseEffects;
		}

		public override IStats GetBaseValues()
		{
			return new StatStub();
		}
		public override IContext GetContext()
		{
			return new Context();
		}

		public override IEnumerable<Effect> GetEffects()
		{
			return BaseEffects;
		}
	}

	public class StatCollection : AStatCollection, IStats
	{
		/// <summary>
		/// GetAttribute reads all three properties on every call, so set them before reading any
		/// attribute.
		/// </summary>
		public IContext Context { get; set; }
		public IStats BaseValues { get; set; }
		public IEnumerable<Effect> Effects { get; set; }

		public double this[Attrib attribute]
		{
			get	{ return GetAttribute(attribute); }
		}

		public override IStats GetBaseValues()
		{
			return BaseValues;
		}
		public override IContext GetContext()
		{
			return Context;
		}

		public override IEnumerable<Effect> GetEffects()
		{
			return Effects;
		}

		/// <summary>
		/// Order is upkeep, metal, gas, crystal, each the effect-adjusted value with no further
		/// scaling.
		/// </summary>
		public DynamicResource GetCost()
		{
			return new DynamicResource(GetAttribute(Attrib.COST_UPKEEP)
									  , GetAttribute(Attrib.COST_MTL)
									  , GetAttribute(Attrib.COST_GAS)
									  , GetAttribute(Attrib.COST_CRS));
		}
	}

	public abstract class AStatCollection
	{
		public abstract IEnumerable<Effect> GetEffects();
		public abstract IContext GetContext();
		public abstract IStats GetBaseValues();
		
		/// <summary>
		/// Calls the two-argument GetModifier, so overriding the one-argument virtual GetModifier
		/// does not change this value. Base 100 with +10, 0.2 percent and a 0.5 multiplier gives
		/// (100 + 10 + 20) * 1.5 = 195 before clamping.
		/// </summary>
		public virtual double GetAttribute(Attrib attribute)
		{
			var mod = GetModifier(attribute, GetContext());
			double attrib =  mod.GetModified(GetBaseValues()[attribute]);
			return XAttrib.Clamp(attribute, attrib);
		}

		public virtual Modifier GetModifier(Attrib attribute)
		{
			return GetEffects().GetModifier(attribute, GetContext());
		}
		/// <summary>
		/// The unclamped change the effects make to the base value: with the example above, 195 -
		/// 100 = 95.
		/// </summary>
		public double GetTotalModifier(Attrib attribute)
		{
			double baseVal = GetBaseValues()[attribute];
			return GetModifier(attribute).GetTotalModifier(baseVal);
		}
		public Modifier GetModifier(Attrib attribute, IContext context)
		{
			return GetEffects().GetModifier(attribute, context);
		}

		public virtual IEnumerable<Effect> GetValidEffects()
		{
			return GetValidEffects(GetContext());
		}
		public virtual IEnumerable<Effect> GetValidEffects(IContext context)
		{
			return GetEffects().Where(e => e.Conditions.Count == 0
									|| e.Conditions.All(c => c.IsValid(context)));
		}
	}

	/// <summary>
	/// Sums effects per kind. mult starts at 1 and each Multiplier effect adds to it, so effects of
	/// 0.5 and 0.2 give 1.7, not a product.
	/// </summary>
	public class Modifier
	{
		public double mod = 0;
		public double perc = 0;
		public double mult = 1;

		public double GetModified(double baseValue)
		{
			return (baseValue + mod + baseValue * perc) * mult.NotZero();
		}
		public double GetTotalModifier(double baseValue)
		{
			return GetModified(baseValue) - baseValue;
		}
		/// <summary>
		/// Effect types other than the three handled are ignored.
		/// </summary>
		public void Add(Prosper.Attributes.Effects.Effect effect)
		{
			switch (effect.Type)
			{
				case EffectType.Modifier:
				{
					mod += effect.Modifier;
					break;
				}
				case EffectType.Multiplier:
				{
					mult += effect.Modifier;
					break;
				}
				case EffectType.PercentageModifier:
				{
					perc += effect.Modifier;
					break;
				}
			}
		}

		/// <summary>
		/// Builds a readable formula. With base 100, mod 10, perc 0.2, mult 1.5 and format {0:0} it
		/// yields ( ( 100 + 10 ) + 20 ) * 1.50; the percentage term is shown as base times perc,
		/// not as a percent.
		/// </summary>
		public string GetAttributeString(double baseValue, string valueFormat)
		{
			var percentage = baseValue * perc;
			var retVal = "";
			if (baseValue != 0)
			{
				retVal = string.Format(System.Globalization.CultureInfo.InvariantCulture, valueFormat, baseValue);
				if (mod != 0)
				{
					retVal = string.Format("{0}{1}{2}"
										  , retVal
										  , mod > 0 ? " + " : " - "
										  , string.Format(System.Globalization.CultureInfo.InvariantCulture, valueFormat, System.Math.Abs(mod)));
				}
			}
			else if (mod != 0)
			{
				retVal = string.Format("{0}{1}"
									  , retVal
									  , string.Format(System.Globalization.CultureInfo.InvariantCulture, valueFormat, System.Math.Abs(mod)));
			}

			if (percentage != 0)
			{
				retVal = string.Format("( {0} ){1}{2}"
									  , retVal
									  , percentage > 0 ? " + " : " - "
									  , string.Format(System.Globalization.CultureInfo.InvariantCulture, valueFormat, System.Math.Abs(percentage)));
			}
			// The ##.00 format drops a leading zero, so a multiplier of 0.5 prints as .50.
			if (mult != 1)
			{
				retVal = string.Format("( {0} ){1}{2:##.00}"
									  , retVal
									  , " * "
									  , System.Math.Abs(mult));
			}

			return retVal;
		}
	}
}
