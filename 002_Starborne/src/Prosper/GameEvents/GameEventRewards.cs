/*
 * Defines a reward from a game event. Each reward carries a byte-sized kind and can be applied to
 * a player, station, formation or event performer. A performer exposes its owner, formation,
 * writable cargo, escort modifier and strength multiplier.
 */
using Prosper.Entities.Stations;
using Starborne.Commons.Events.Movers;

namespace Prosper.GameEvents
{
	public enum GameEventRewardType : byte { None, Resource, ResourceRange, Cache, Experience }

	public interface IGameEventReward
	{
		GameEventRewardType Type { get; }
		void Apply(Player player);
		void Apply(Station station);
		void Apply(Formation formation);
		/// <summary>
		/// When a caller omits prestige, 0 is passed.
		/// </summary>
		void Apply(IGameEventPerformer performer, double modifier, int prestige = 0);
	}

	public interface IGameEventPerformer
	{
		Player Owner { get; }
		Formation Formation { get; }
		Cargo Cargo { get; set; }
		int EscortModifier { get; }
		double StrengthMultiplier { get; }
	}
}
