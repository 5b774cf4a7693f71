/*
 * Computes an outpost's attributes, using its OutpostContext both as the condition context and as
 * the base values, and taking its effects from the supplying station. Each read goes through
 * AStatCollection.GetAttribute, which applies those effects and clamps the result.
 */
namespace Prosper.Attributes
{
	using System.Collections.Generic;
	using System.Linq;

	using Prosper.Attributes.Effects;
	using Prosper.Attributes.Effects.Context;
	using Prosper.Entities.Outposts;
	using Prosper.Entities.Stations;

	using Starborne.GameRules.Structures;

	public class OutpostStats : AStatCollection, IStats
	{
		private List<Effect> _effects;

		public OutpostContext Context { get; set; }
		public OutpostDefinition Definition
		{
			get { return OutpostRules.GetDefinition(Context.Type); }
		}

		public double this[Attrib attribute]
		{
			get
			{
				return GetAttribute(attribute);
			}
		}

		public OutpostStats(Outpost outpost)
		{
			this.Context = new OutpostContext(outpost);
		}
		public OutpostStats(Station supplier, HexIndex position, OutpostType type, int level = 1)
		{
			this.Context = new OutpostContext(supplier, position, type, level);
		}

		/// <summary>
		/// Computed on the first call and kept for the instance, even if Context is later replaced.
		/// Effects aimed at Outpost or Station pass, because Hierarchy lists Station as Outpost's
		/// parent.
		/// </summary>
		public override IEnumerable<Effect> GetEffects()
		{
			if (_effects == null)
				_effects = Context.Supplier.GetInternalEffects().GetValidEffectsFor(EffectTarget.Outpost).ToList();

			return _effects;
		}

		public override IContext GetContext()
		{
			return Context;
		}

		public override IStats GetBaseValues()
		{
			return Context;
		}

		public double HitPoints
		{
			get { return GetAttribute(Attrib.OP_HITPOINTS); }
		}

		public double SignalInterference
		{
			get { return GetAttribute(Attrib.OP_SIGINT); }
		}
		
		/// <summary>
		/// Arguments run upkeep, metal, gas, crystal; the scaling is applied after effects and
		/// clamping.
		/// </summary>
		public DynamicResource GetCost()
		{
			return new DynamicResource(GetAttribute(Attrib.COST_UPKEEP)
									  , GetAttribute(Attrib.COST_MTL)
									  , GetAttribute(Attrib.COST_GAS)
									  , GetAttribute(Attrib.COST_CRS))
				* GameRules.StructureCostModifier;
		}
	}
}
