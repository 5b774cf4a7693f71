/*
 * Extends the capital context with the building's type id, role and level, so code handed this
 * context can read which building it concerns.
 */
using Prosper.Attributes.Effects.Context;
using Prosper.ClientObjects.Requests;
using Prosper.Entities.Stations;
using Starborne.Commons;
using Starborne.Commons.Events;
using Starborne.GameRules.Structures;

namespace Prosper.GamePieces.Structures.Buildings
{
	public interface IBuildingContext : ICapitalContext
	{
		int TypeId { get; }
		BuildingRole Role { get; }
		int Level { get; }
	}
}
