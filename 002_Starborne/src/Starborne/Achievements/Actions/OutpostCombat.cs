namespace Starborne.Achievements.Actions {
	using Prosper;
	using Prosper.Entities.Outposts;
	using Prosper.Managers;
	using Prosper.GamePieces.Structures;

	/// <summary>
	/// Combat against an outpost, told from the attacker's side.
	/// </summary>
	public abstract class AOutpostCombatAction : AMovementAction {
		private Player _target;
		private Outpost _outpost;

		/// <summary>
		/// ID of the player whose station was attacked.
		/// </summary>
		public short TargetId { get; set; }

		/// <summary>
		/// ID of the outpost that was attacked.
		/// </summary>
		public int OutpostId { get; set; }

		/// <summary>
		/// Determines if the outpost was disabled.
		/// </summary>
		public bool WasDisabled { get; set; }

		/// <summary>
		/// Amount of damage done to the outpost.
		/// </summary>
		public int DamageDone { get; set; }

		/// <summary>
		/// Amount of damage done to the attackers.
		/// </summary>
		public int DamageTaken { get; set; }

		/// <summary>
		/// Type and amount of units the attacker lost in this battle.
		/// </summary>
		public System.Collections.Generic.Dictionary<UnitType, int> Lost { get; set; }

		/// <summary>
		/// A default result is looked up again on each access.
		/// </summary>
		public Player Target => _target == default(Player) ? (_target = Player.Number(TargetId)) : _target;
		public Outpost Outpost => _outpost ?? (_outpost = OutpostManager.WithId(OutpostId));
		/// <summary>
		/// Exposes the outpost through the structure interface.
		/// </summary>
		public IStructure Structure => Outpost;
	}

	public class OutpostAttacked : AOutpostCombatAction, IMovementCompletedAction {}
}
