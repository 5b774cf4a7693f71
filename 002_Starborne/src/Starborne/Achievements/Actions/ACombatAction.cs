namespace Starborne.Achievements.Actions {
	using System.Collections.Generic;
	using Prosper;

	/// <summary>
	/// A combat action is a movement carrying the result from this player's side.
	/// </summary>
	public abstract class ACombatAction : AMovementAction {
		Player _target;

		/// <summary>
		/// ID of the player whose units/buildings where attacked.
		/// </summary>
		public short TargetId { get; set; }

		/// <summary>
		/// Whether or not this player won the battle.
		/// </summary>
		public bool Victory { get; set; }

		/// <summary>
		/// Amount of damage that was done to the enemy.
		/// </summary>
		public int DamageDone { get; set; }

		/// <summary>
		/// Amount of damage that was done to this player.
		/// </summary>
		public int DamageTaken { get; set; }

		/// <summary>
		/// Type of units and the amount destroyed in the battle.
		/// </summary>
		public Dictionary<UnitType, int> Destroyed { get; set; }

		/// <summary>
		/// Type of units and the amount destroyed by this player in the battle.
		/// </summary>
		public Dictionary<UnitType, int> EnemiesSuppressed { get; set; }

		/// <summary>
		/// Type of friendly units and the amount destroyed by an enemy in the battle.
		/// </summary>
		public Dictionary<UnitType, int> FriendliesSuppressed { get; set; }

		/// <summary>
		/// Type of units and the amount lost by this player in the battle.
		/// </summary>
		public Dictionary<UnitType, int> Lost { get; set; }


		/// <summary>
		/// The target is resolved from TargetId; a default result is looked up again on each
		/// access.
		/// </summary>
		public Player Target => _target == default(Player) ? (_target = Player.Number(TargetId)) : _target;
	}
}
