using Prosper.GamePieces.Structures.Buildings;
using Starborne.GameRules.Structures;

namespace Prosper.UI.Builder
{
	/// <summary>
	/// Binds a building type to a building handler; Building looks up the handler's building for
	/// that type on every access instead of caching it.
	/// </summary>
	public class MultipleBuildingModule : IBuildingModule
	{
		public MultipleBuildingModule(IBuildingHandler builder, BuildingDefinition type)
		{
			Handler = builder;
			Type = type;
		}

		public IBuildingHandler Handler { get; set; }
		public BuildingDefinition Type { get; set; }
		public Building Building { get { return Handler.GetBuilding(Type.Id); } }
	}
}
