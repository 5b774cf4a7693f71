using Prosper.Entities.Stations;

namespace Prosper.Attributes.Effects.Context
{
	/// <summary>
	/// Context of a fleet's stats: its unit type, level and owner, the station that supplies it,
	/// and the operation it is on. MovementContext stays null until an operation sets it, and
	/// operation conditions fail while it is null.
	/// </summary>
	public class FleetContext : IUnitTypeContext, ITargetTypeContext, ILevelContext, IOwnerContext, IHazContext<IMovementTypeContext>
	{
		public Fleet Fleet { get; private set; }

		public IMovementTypeContext MovementContext { get; set; }

		public FleetContext(Fleet fleet)
		{
			Fleet = fleet;
		}

		/// <summary>
		/// Looked up from the fleet's station id on every read.
		/// </summary>
		public Station Supplier
		{
			get { return Fleet.Station; }
		}

		public UnitType UnitType
		{
			get { return Fleet.Type; }
		}

		public EffectTarget TargetType
		{
			get { return Fleet.Type.AsTargetType(); }
		}

		public int Level
		{
			get { return Fleet.Level; }
		}

		public Player Owner
		{
			get { return Fleet.Owner; }
		}

		public IMovementTypeContext GetContext()
		{
			return MovementContext;
		}
	}
}
