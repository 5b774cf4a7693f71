using Starborne.Commons.Events;

namespace Prosper.Attributes.Effects.Context
{
	/// <summary>
	/// Context for the stats of a number of units of one type sent on an operation, such as the
	/// freighters of a freight or trade run. All values are set by the caller and can be changed
	/// between reads.
	/// </summary>
	public class UnitOperationContext : IUnitTypeContext, ITargetTypeContext, IMovementTypeContext
	{
		public UnitType UnitType { get; set; }
		public int Count { get; set; }
		public MovementType MovementType { get; set; }

		public EffectTarget TargetType
		{
			get { return UnitType.AsTargetType(); }
		}
	}
}
