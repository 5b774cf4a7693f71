using Prosper.Entities.Stations;

namespace Prosper.Attributes.Effects.Context
{
	/// <summary>
	/// Context of a station's own stats: its level, whether it is the capital, its owner and the
	/// Station target type, all read from the station at the time of the check.
	/// </summary>
	public class StationContext : ILevelContext, ICapitalContext, IOwnerContext, ITargetTypeContext
	{
		public Station Station { get; private set; }

		public StationContext(Station station)
		{
			Station = station;
		}

		public int Level
		{
			get { return Station.Level; }
		}

		public bool IsCapital
		{
			get { return Station.IsCapital; }
		}

		public Player Owner
		{
			get { return Station.Owner; }
		}

		public EffectTarget TargetType
		{
			get { return EffectTarget.Station; }
		}
	}
}
