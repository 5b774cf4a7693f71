namespace Starborne.Achievements.Actions {
	using System.Collections.Generic;
	using Prosper;
	using Prosper.Entities.Stations;
	using Prosper.Managers;
	using Prosper.GamePieces.Structures;

	/// <summary>
	/// Station combat; the attacker and defender sides are separate subclasses.
	/// </summary>
	public abstract class AStationCombatAction : ACombatAction, ICombatAction {
		/// <summary>
		/// Id for the station that was attacked.
		/// </summary>
		public int StationId { get; set; }

		/// <summary>
		/// Whether this station was destroyed and it wasn't removed from the game.
		/// </summary>
		public bool WasDestroyed { get; set; }

		/// <summary>
		/// Amount of damage inflicted by bomb attacks.
		/// </summary>
		public int BombDamage { get; set; }

		/// <summary>
		/// All of the resources which were stolen.
		/// </summary>
		public DynamicResource ResourcesStolen { get; set; }

		/// <summary>
		/// IDs of buildings which were destroyed.
		/// </summary>
		public IEnumerable<int> BuildingsDestroyed { get; set; }


		Station _station { get; set; }
		/// <summary>
		/// Resolved lazily from StationId through a private auto-property.
		/// </summary>
		public Station Station => _station == null ? _station = StationManager.WithId(StationId) : _station;
		public IStructure Structure => Station;
	}

	/// <summary>
	/// WinWhenAttacking counts this type through IAttackAction.
	/// </summary>
	public class StationAttacked : AStationCombatAction, IAttackAction, IMovementCompletedAction {}
	/// <summary>
	/// WinWhenDefending counts this type through IDefenceAction.
	/// </summary>
	public class StationDefended : AStationCombatAction, IDefenceAction {}
}
