using Prosper.Entities.Empires;

namespace Prosper.Attributes.Effects.Context
{
	/// <summary>
	/// Context of empire-wide stats. Its base values are the game rules' empire base stats, the
	/// same for every empire.
	/// </summary>
	public class EmpireContext : IOwnerContext, IStats
	{
		public Empire Empire { get; private set; }

		public EmpireContext(Empire empire)
		{
			Empire = empire;
		}

		public Player Owner
		{
			get { return Empire.Ruler; }
		}

		public double this[Attrib attribute]
		{
			get { return GameRules.EmpireBaseStats[attribute]; }
		}
	}
}
