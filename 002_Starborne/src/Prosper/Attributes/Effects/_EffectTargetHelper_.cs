/*
 * Maps unit types and building roles to effect targets and answers whether one target falls under
 * another, using a fixed one-level table of parent targets. GetValidEffectsFor combines both
 * ideas: an effect applies to a target if it names that target exactly or one of its listed
 * parents. GetSizeCategory and the UnitType overload of IsSubTypeOf go through AsTargetType first,
 * so unit types without a target map to None and match nothing.
 */
using System;
using System.Linq;

namespace Prosper.Attributes.Effects
{
	public static class _EffectTargetHelper_
	{
		/// <summary>
		/// Backing field for Hierarchy, null until the first read.
		/// </summary>
		private static System.Collections.Generic.Dictionary<EffectTarget, System.Collections.Generic.IEnumerable<EffectTarget>> _hierarchy;
		/// <summary>
		/// Built on first access and then cached for the process. Each key lists its parents
		/// directly and lookups do not follow chains, which is why building kinds list both
		/// Buildings and Station. Outpost lists Station but not StationOnly, so Outpost is not a
		/// subtype of StationOnly.
		/// </summary>
		private static System.Collections.Generic.Dictionary<EffectTarget, System.Collections.Generic.IEnumerable<EffectTarget>> Hierarchy
		{
			get
			{
				if (_hierarchy == null)
				{
					_hierarchy = new System.Collections.Generic.Dictionary<EffectTarget, System.Collections.Generic.IEnumerable<EffectTarget>>()
					{
						{EffectTarget.LightAssault,		new EffectTarget[]{EffectTarget.Fleet, EffectTarget.SmallShips, EffectTarget.OffenseShips, EffectTarget.CombatShips} },
						{EffectTarget.LightDefense,		new EffectTarget[]{EffectTarget.Fleet, EffectTarget.SmallShips, EffectTarget.DefenseShips, EffectTarget.CombatShips} },
						{EffectTarget.HeavyAssault,		new EffectTarget[]{EffectTarget.Fleet, EffectTarget.LargeShips, EffectTarget.OffenseShips, EffectTarget.CombatShips} },
						{EffectTarget.HeavyDefense,		new EffectTarget[]{EffectTarget.Fleet, EffectTarget.LargeShips, EffectTarget.DefenseShips, EffectTarget.CombatShips} },
						{EffectTarget.Dreadnought,		new EffectTarget[]{EffectTarget.Fleet, EffectTarget.CapitalShips, EffectTarget.DefenseShips, EffectTarget.CombatShips} },
						{EffectTarget.Carrier,			new EffectTarget[]{EffectTarget.Fleet, EffectTarget.CapitalShips, EffectTarget.OffenseShips, EffectTarget.CombatShips} },
						{EffectTarget.Bomber,			new EffectTarget[]{EffectTarget.Fleet, EffectTarget.LargeShips, EffectTarget.CombatShips} },
						{EffectTarget.Invasion,			new EffectTarget[]{EffectTarget.Fleet, EffectTarget.LargeShips, EffectTarget.CombatShips} },
						{EffectTarget.Industrial,		new EffectTarget[]{EffectTarget.Fleet, EffectTarget.SmallShips, EffectTarget.NonCombatShips} },
						{EffectTarget.Scout,			new EffectTarget[]{EffectTarget.Fleet, EffectTarget.SmallShips, EffectTarget.NonCombatShips} },
						{EffectTarget.Stealth,			new EffectTarget[]{EffectTarget.Fleet, EffectTarget.SmallShips, EffectTarget.CombatShips} },

						{EffectTarget.Buildings,		new EffectTarget[]{ EffectTarget.Station } },
						{EffectTarget.IndustrialBuildings,	new EffectTarget[]{ EffectTarget.Buildings, EffectTarget.Station } },
						{EffectTarget.MilitaryBuildings,	new EffectTarget[]{ EffectTarget.Buildings, EffectTarget.Station } },
						{EffectTarget.DomainBuildings,	new EffectTarget[]{ EffectTarget.Buildings, EffectTarget.Station } },
						{EffectTarget.RefineryBuildings,	new EffectTarget[]{ EffectTarget.Buildings, EffectTarget.Station } },

						{EffectTarget.Station,			new EffectTarget[] { EffectTarget.StationOnly } },
						{EffectTarget.Outpost,			new EffectTarget[] { EffectTarget.Station } },
					};
				}
				return _hierarchy;
			}
		}

		public static EffectTarget AsTargetType(this UnitType type)
		{
			switch (type)
			{
				case UnitType.LightAssault:
					{
						return EffectTarget.LightAssault;
					}
				case UnitType.LightDefense:
					{
						return EffectTarget.LightDefense;
					}
				case UnitType.HeavyAssault:
					{
						return EffectTarget.HeavyAssault;
					}
				case UnitType.HeavyDefense:
					{
						return EffectTarget.HeavyDefense;
					}
				case UnitType.Dreadnought:
					{
						return EffectTarget.Dreadnought;
					}
				case UnitType.Carrier:
					{
						return EffectTarget.Carrier;
					}
				case UnitType.Bomber:
					{
						return EffectTarget.Bomber;
					}
				case UnitType.Invasion:
					{
						return EffectTarget.Invasion;
					}
				case UnitType.Industrial:
					{
						return EffectTarget.Industrial;
					}
				case UnitType.Scout:
					{
						return EffectTarget.Scout;
					}
				case UnitType.Probe:
					{
						return EffectTarget.Probe;
					}
				case UnitType.Commander:
					{
						return EffectTarget.Commander;
					}
				case UnitType.Freighter:
					{
						return EffectTarget.Freighter;
					}
				case UnitType.Unknown:
				// Unknown and every unit type without its own case map to None, which has no
				// Hierarchy entry and so is a subtype of nothing.
				default:
					{
						return EffectTarget.None;
					}
			}
		}
		/// <summary>
		/// Each ship entry in Hierarchy lists exactly one of the three size groups, so the order of
		/// checks does not change the result. Bomber gives LargeShips and Carrier gives
		/// CapitalShips; Probe has no Hierarchy entry and gives None.
		/// </summary>
		public static EffectTarget GetSizeCategory(this UnitType type)
		{
			var baseTarget = type.AsTargetType();
			if (baseTarget.IsSubTypeOf(EffectTarget.SmallShips))
				return EffectTarget.SmallShips;
			if (baseTarget.IsSubTypeOf(EffectTarget.LargeShips))
				return EffectTarget.LargeShips;
			if (baseTarget.IsSubTypeOf(EffectTarget.CapitalShips))
				return EffectTarget.CapitalShips;
			return EffectTarget.None;
		}

		public static EffectTarget AsTargetType(this Starborne.GameRules.Structures.BuildingRole role)
		{
			switch (role)
			{
				case Starborne.GameRules.Structures.BuildingRole.Dominion:
				{
					return EffectTarget.DomainBuildings;
				}
				case Starborne.GameRules.Structures.BuildingRole.Industry:
				{
					return EffectTarget.IndustrialBuildings;
				}
				case Starborne.GameRules.Structures.BuildingRole.Military:
				{
					return EffectTarget.MilitaryBuildings;
				}
				case Starborne.GameRules.Structures.BuildingRole.ResourceProducer:
				{
					return EffectTarget.RefineryBuildings;
				}
				// Root and General both map to the generic Buildings target rather than a
				// role-specific one.
				case Starborne.GameRules.Structures.BuildingRole.Root:
				case Starborne.GameRules.Structures.BuildingRole.General:
				{
					return EffectTarget.Buildings;
				}
				default:
				{
					return EffectTarget.None;
				}
			}
		}

		/// <summary>
		/// True only when sub has a Hierarchy entry that lists super. A target is not its own
		/// subtype, so LightAssault against LightAssault is false, while LightAssault against
		/// CombatShips is true.
		/// </summary>
		public static bool IsSubTypeOf(this EffectTarget sub, EffectTarget super)
		{
			return Hierarchy.ContainsKey(sub) && Hierarchy[sub].Contains(super);
		}
		public static bool IsSubTypeOf(this UnitType unitType, EffectTarget super)
		{
			return unitType.AsTargetType().IsSubTypeOf(super);
		}
		/// <summary>
		/// Filters by the effect's target, not its conditions. For LightAssault, effects aimed at
		/// LightAssault, Fleet, SmallShips, OffenseShips or CombatShips pass, but an effect aimed
		/// at LightAssault does not pass for Fleet. The result is a lazy query.
		/// </summary>
		public static System.Collections.Generic.IEnumerable<Effect> GetValidEffectsFor(this System.Collections.Generic.IEnumerable<Effect> effects, EffectTarget targetType)
		{
			return effects.Where(e => targetType == e.Target || targetType.IsSubTypeOf(e.Target));
		}
	}
}
