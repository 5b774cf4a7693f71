using Starborne.Commons.Events;

namespace Prosper.Attributes.Effects.Context
{
	/// <summary>
	/// The combat a unit fights in. Operation conditions see it as the movement of the same name:
	/// a raid as Raid, an assault as Assault.
	/// </summary>
	public class CombatContext : IMovementTypeContext
	{
		public CombatType CombatType { get; private set; }

		public CombatContext(CombatType type)
		{
			CombatType = type;
		}

		public MovementType MovementType
		{
			get { return CombatType == CombatType.Raid ? MovementType.Raid : MovementType.Assault; }
		}
	}
}
