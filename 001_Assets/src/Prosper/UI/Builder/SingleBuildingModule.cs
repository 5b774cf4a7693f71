using Prosper.GamePieces.Structures.Buildings;
using Starborne.GameRules.Structures;

namespace Prosper.UI.Builder
{
	/// <summary>
	/// Pairs a building handler with a building type; every read of Building asks the handler again
	/// for the building with the type's Id.
	/// </summary>
	public class SingleBuildingModule :IBuildingModule
	{
		public SingleBuildingModule(IBuildingHandler builder, BuildingDefinition type)
		{
			Handler = builder;
			Type = type;
		}

		public IBuildingHandler Handler { get; set; }
		public BuildingDefinition Type { get; set; }
		public Building Building { get { return Handler.GetBuilding(Type.Id); } }
	}
}
