namespace Starborne.Achievements.Actions {
	using System;
	using MongoDB.Bson.Serialization.Attributes;
	using Prosper;
	using Prosper.Entities.Empires;
	using Prosper.Board;

	/// <summary>
	/// Only PlayerId, Date and Position are stored; Player, Empire and Cell are looked up from them
	/// and cached.
	/// </summary>
	public abstract class APlayerAction : AObject {
		/// <summary>
		/// ID of the <see cref="Starborne.Achievements.Actions.APlayerAction.Player"/> which performed this action.
		/// </summary>
		[BsonElement("pId")] public short PlayerId { get; set; }
		[BsonIgnore] Player _player;
		[BsonIgnore] Empire _empire;
		[BsonIgnore] Cell _cell;

		/// <summary>
		/// Date on which this action occurred.
		/// </summary>
		[BsonElement("d")] public DateTime Date { get; set; }

		/// <summary>
		/// Position at which the action occurred
		/// </summary>
		[BsonElement("p")] public HexIndex Position { get; set; }


		public APlayerAction() {}
		public APlayerAction(short playerId, DateTime date) {
			PlayerId = playerId;
			Date = date;
		}


		/// <summary>
		/// Cached only when the lookup gives a non-default value; a default result is looked up
		/// again on each access.
		/// </summary>
		[BsonIgnore] public Player Player => _player == default(Player) ? (_player = Player.Number(PlayerId)) : _player;
		/// <summary>
		/// A null empire is looked up again on every access.
		/// </summary>
		[BsonIgnore] public Empire Empire => _empire == null ? _empire = EmpireManager.RuledByID(PlayerId) : _empire;
		/// <summary>
		/// Cell is resolved from Position, so Position must be set before first use.
		/// </summary>
		[BsonIgnore] public Cell Cell => _cell == default(Cell) ? (_cell = Cell.At(Position)) : _cell;
	}
}
