/*
 * An effect context that reports the level of a building, looked up by integer id.
 */
namespace Prosper.Attributes.Effects.Context
{
	
	public interface IBuildingLevelContext : IContext
	{
		int GetBuildingLevel(int id);
	}
}
