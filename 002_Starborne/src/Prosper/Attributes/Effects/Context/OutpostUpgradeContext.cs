using Prosper.Entities.Outposts;
using Starborne.Commons.Events;

namespace Prosper.Attributes.Effects.Context
{
	/// <summary>
	/// Context of an outpost upgrade run: the operation is UpgradeOutpost and the target is an
	/// outpost of the given type.
	/// </summary>
	public class OutpostUpgradeContext : ITargetTypeContext, IMovementTypeContext
	{
		public OutpostType Type { get; set; }

		public EffectTarget TargetType
		{
			get { return EffectTarget.Outpost; }
		}

		public MovementType MovementType
		{
			get { return MovementType.UpgradeOutpost; }
		}
	}
}
