using Prosper.GamePieces.Structures.Buildings;
using Starborne.GameRules.Structures;

namespace Prosper.UI.Builder
{
	/// <summary>
	/// One building slot of a station as the planner shows it: the building's definition, the
	/// station's building handler, and the building the handler holds for that definition.
	/// </summary>
	public interface IBuildingModule
	{
		IBuildingHandler Handler { get; }
		BuildingDefinition Type { get; }
		Building Building { get; }
	}
}
