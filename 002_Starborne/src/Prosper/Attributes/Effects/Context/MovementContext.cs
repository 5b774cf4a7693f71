using Starborne.Commons.Events;
using Starborne.Commons.Events.Movers;

namespace Prosper.Attributes.Effects.Context
{
	/// <summary>
	/// The operation a formation is on. Built from a mover, it reads the mover's type on each check,
	/// so it follows the mover; built from a type, it keeps that type.
	/// </summary>
	public class MovementContext : IMovementTypeContext
	{
		private readonly IMover _mover;
		private readonly MovementType _type;

		public MovementContext(MovementType type)
		{
			_type = type;
		}

		public MovementContext(IMover mover)
		{
			_mover = mover;
		}

		public MovementType MovementType
		{
			get { return _mover != null ? _mover.Type : _type; }
		}
	}
}
