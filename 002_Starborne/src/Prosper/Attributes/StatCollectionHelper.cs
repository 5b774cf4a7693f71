/*
 * Holds the effect-folding helpers and the stat containers that work with them.
 * EffectModifierHelper reduces effect lists to a Modifier, with or without checking conditions.
 * StationStats is the station's AStatCollection: it reads base values from the station and keeps
 * the station's local effects. StatModifiers keeps summed modifiers, multipliers and percentages
 * per attribute in three StatValues maps. Stats applies a StatModifiers over a base IStats, and
 * StatValues is the attribute-to-number map that is stored in MongoDB.
 */
namespace Prosper.Attributes
{
	using System.Collections.Generic;
	using System.Linq;

	using MongoDB.Bson;
	using MongoDB.Bson.Serialization.Attributes;

	using Prosper.Attributes.Effects;
	using Prosper.Attributes.Effects.Context;
	public static class EffectModifierHelper
	{
		/// <summary>
		/// An effect counts only if it targets attrib and every one of its conditions holds in
		/// context; effects with no conditions always count.
		/// </summary>
		public static Modifier GetModifier(this IEnumerable<Effect> effects, Attrib attrib, IContext context)
		{
			var mod = new Modifier();
			var filteredEffects = effects.Where(e => e.TargetAttribute == attrib)
										 .Where(e =>
										 {
											 if (e.Conditions.Count == 0)
												 return true;
											 foreach (var condition in e.Conditions)
											 {
												 if (!condition.IsValid(context))
													 return false;
											 }
											 return true;
										 })
										 .ToList(); //returns a new list so that we can edit without impacting the original
			foreach (var effect in filteredEffects)
			{
				mod.Add(effect);
			}
			return mod;
		}

		/// <summary>
		/// Ignores conditions entirely, so every effect aimed at attrib is folded in.
		/// </summary>
		public static Modifier GetModifier(this IEnumerable<Effect> effects, Attrib attrib)
		{
			var mod = new Modifier();
			foreach (var effect in effects)
			{
				if(effect.TargetAttribute ==attrib)
					mod.Add(effect);
			}
			return mod;
		}

		/// <summary>
		/// Exact target match only; unlike GetValidEffectsFor, parent targets in the hierarchy are
		/// not considered.
		/// </summary>
		public static IEnumerable<Effect> GetRelevantEffects(this IEnumerable<Effect> effects, EffectTarget target)
		{
			return effects.Where(e => e.Target == target);
		}
		public static IEnumerable<Effect> GetValidEffects(this IEnumerable<Effect> effects, IContext context)
		{
			return effects.Where(e => e.Conditions.Count == 0
									|| e.Conditions.All(c => c.IsValid(context)));
		}
	}

	public class StationStats : AStatCollection, IStats
	{
		private List<Effect> _effects;
		public StationContext Context { get; set; }

		public double this[Attrib attribute]
		{
			get
			{
				return GetAttribute(attribute);
			}
		}

		/// <summary>
		/// Effects are read on the first GetEffects call, from the station's local-range effects
		/// for Station.
		/// </summary>
		public StationStats(Entities.Stations.Station station)
		{
			Context = new StationContext(station);
			_effects = null;
		}
		/// <summary>
		/// effectGetter is called once, here. Its Local-range effects aimed at Station, or at
		/// StationOnly (Station's listed parent), are kept for the instance.
		/// </summary>
		public StationStats(Entities.Stations.Station station, System.Func<IEnumerable<Effect>> effectGetter)
		{
			Context = new StationContext(station);
			_effects = effectGetter().Where(e => e.Range == EffectRange.Local).GetValidEffectsFor(EffectTarget.Station).ToList();
		}

		/// <summary>
		/// Base values come from the station's BaseStats, and GetAttribute layers this object's
		/// effects over them.
		/// </summary>
		public override IStats GetBaseValues()
		{
			return this.Context.Station.BaseStats;
		}
		public override IContext GetContext()
		{
			return Context;
		}

		public override IEnumerable<Effect> GetEffects()
		{
			if (_effects == null)
				_effects = Context.Station.GetEffectsAtRange(EffectRange.Local, EffectTarget.Station).ToList();

			return _effects;
		}
	}

	public class StatModifiers : IModifiers
	{
		public StatValues Modifiers { get; private set; }
		public StatValues Multipliers { get; private set; }
		public StatValues Percentages { get; private set; }

		public StatModifiers()
		{
			Modifiers = new StatValues();
			Multipliers = new StatValues();
			Percentages = new StatValues();
		}
		public StatModifiers(StatValues mods, StatValues mults, StatValues percs)
		{
			Modifiers = mods;
			Multipliers = mults;
			Percentages = percs;
		}

		/// <summary>
		/// A missing modifier or percentage counts as 0, and a missing multiplier counts as 1. Base
		/// 50 with modifier 5, percentage 0.1 and no multiplier gives (50 + 5 + 5) * 1 = 60.
		/// </summary>
		public double this[Attrib attribute, double baseValue]
		{
			get
			{
				return (baseValue + Modifiers[attribute] + (Percentages[attribute] * baseValue)) * Multipliers[attribute, 1];
			}
		}
		public double GetModifyValue(Attrib attribute, double baseValue)
		{
			return Modifiers[attribute] + (Percentages[attribute] * baseValue) * Multipliers[attribute, 1];
		}

		/// <summary>
		/// Effect types without a case return 0.
		/// </summary>
		public double this[Attrib attribute, EffectType modType]
		{
			get
			{
				switch (modType)
				{
					case EffectType.Modifier:
					{
						return Modifiers[attribute];
					}
					case EffectType.Multiplier:
					{
						return Multipliers[attribute, 1];
					}
					case EffectType.PercentageModifier:
					{
						return Percentages[attribute];
					}
				}
				return 0;
			}
		}

		public void Apply(Effect effect)
		{
			switch (effect.Type)
			{
				case EffectType.Modifier:
				{
					Modifiers[effect.TargetAttribute] += effect.Modifier;
					break;
				}
				case EffectType.Multiplier:
				{
					// A missing multiplier counts as 1, so an effect of 0.5 stores 1.5, as in
					// Modifier.Add.
					Multipliers[effect.TargetAttribute, 1] += effect.Modifier;
					break;
				}
				case EffectType.PercentageModifier:
				{
					Percentages[effect.TargetAttribute] += effect.Modifier;
					break;
				}
			}
		}
		public void Clear()
		{
			Modifiers.Clear();
			Multipliers.Clear();
			Percentages.Clear();
		}

		/// <summary>
		/// With no attributes given, every effect is applied; with some given, only effects aimed
		/// at those attributes. Conditions are not checked.
		/// </summary>
		public static StatModifiers ExtractModifiers(IEnumerable<Effect> effects, params Attrib[] includedAttribs)
		{
			var mods = new StatModifiers();
			if (includedAttribs.Any())
			{
				foreach (var effect in effects.Where(e => includedAttribs.Contains(e.TargetAttribute)))
				{
					mods.Apply(effect);
				}
			}
			else
			{
				foreach (var effect in effects)
				{
					mods.Apply(effect);
				}
			}
			return mods;
		}

		/// <summary>
		/// Each of the three maps is added key by key through StatValues +, which builds new maps
		/// and leaves both operands unchanged.
		/// </summary>
		public static StatModifiers operator +(StatModifiers rhs, StatModifiers lhs)
		{
			return new StatModifiers(rhs.Modifiers + lhs.Modifiers
									, rhs.Multipliers + lhs.Multipliers
									, rhs.Percentages + lhs.Percentages);
		}

		/// <summary>
		/// Overwrites only the keys present in update; keys it lacks keep their values, and nothing
		/// is removed.
		/// </summary>
		public void Update(StatModifiers update)
		{
			foreach (Attrib stat in update.Modifiers.Stats)
			{
				Modifiers[stat] = update.Modifiers[stat];
			}
			foreach (Attrib stat in update.Multipliers.Stats)
			{
				Multipliers[stat] = update.Multipliers[stat];
			}
			foreach (Attrib stat in update.Percentages.Stats)
			{
				Percentages[stat] = update.Percentages[stat];
			}
		}
	}
	/// <summary>
	/// Reads apply Modifiers over BaseStats through the [attribute, baseValue] indexer and then
	/// clamp; both properties must be set before reading.
	/// </summary>
	public class Stats : IStats
	{
		public IStats BaseStats { get; set; }
		public StatModifiers Modifiers { get; set; }

		public double this[Attrib attribute]
		{
			get
			{
				var val = Modifiers[attribute, BaseStats[attribute]];
				return XAttrib.Clamp(attribute, val);
			}
		}
	}

	public class StatValues : IStats, IModifiers //Attribute, value
	{
		/// <summary>
		/// Serialised under attribs as an array of documents, one per entry; the indexers and Stats
		/// are ignored by BSON.
		/// </summary>
		[BsonElement("attribs"), BsonDictionaryOptions(MongoDB.Bson.Serialization.Options.DictionaryRepresentation.ArrayOfDocuments)]
		private Dictionary<Attrib, double> _modifiers;
		[BsonIgnore]
		public IEnumerable<Attrib> Stats { get { return _modifiers.Keys; } }

		public StatValues()
		{
			_modifiers = new Dictionary<Attrib, double>();
		}

		/// <summary>
		/// Keeps the given dictionary itself, so later changes made through either reference are
		/// shared.
		/// </summary>
		public StatValues(Dictionary<Attrib, double> stats)
		{
			_modifiers = stats;
		}

		[BsonIgnore]
		public double this[Attrib attribute, double defaultValue]
		{
			get
			{
				if (_modifiers.ContainsKey(attribute))
				{
					return _modifiers[attribute];
				}
				return defaultValue;
			}
			// Adds the key when it is missing and overwrites it otherwise, so setting a new
			// attribute never throws.
			set
			{
				if (!_modifiers.ContainsKey(attribute))
				{
					_modifiers.Add(attribute, value);
					return;
				}
				_modifiers[attribute] = value;
			}
		}

		[BsonIgnore]
		public double this[Attrib attribute]
		{
			get
			{
				return this[attribute, 0];
			}
			set
			{
				this[attribute, 0] = value;
			}
		}

		public void Clear()
		{
			_modifiers.Clear();
		}

		/// <summary>
		/// Takes the union of keys and sums the shared ones: {A:1, B:2} + {B:3, C:4} gives {A:1,
		/// B:5, C:4}.
		/// </summary>
		public static StatValues operator +(StatValues rhs, StatValues lhs)
		{
			var retVal = new StatValues();
			var intersection = rhs._modifiers.Keys.Intersect(lhs._modifiers.Keys);
			foreach (var i in intersection)
			{
				retVal._modifiers.Add(i, rhs._modifiers[i] + lhs._modifiers[i]);
			}
			foreach (var r in rhs._modifiers.Keys.Except(intersection))
			{
				retVal._modifiers.Add(r, rhs._modifiers[r]);
			}
			foreach (var l in lhs._modifiers.Keys.Except(intersection))
			{
				retVal._modifiers.Add(l, lhs._modifiers[l]);
			}

			return retVal;
		}
	}
}
