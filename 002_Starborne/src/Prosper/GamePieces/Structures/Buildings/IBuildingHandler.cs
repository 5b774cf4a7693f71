/*
 * Answers questions about one station's buildings, keyed by building type id. It lists or fetches
 * the buildings and gives the level a building will have after construction. It reports whether an
 * upgrade or downgrade is legal, and a ConstructionValidity code explains why not. It also checks
 * the queue and administrators and gives a construction's cost and duration.
 */
using System;
using System.Collections.Generic;
using Prosper.ClientObjects.Requests;
using Prosper.Entities.Stations;
using Starborne.Commons.Events;

namespace Prosper.GamePieces.Structures.Buildings
{
	public interface IBuildingHandler
	{
		Station Station { get; }

		IEnumerable<Building> GetBuildings();
		Building GetBuilding(int typeId);

		int GetLevelAfterConstruction(int typeId);

		ConstructionValidity IsConstructionLegal(int typeId, ConstructionType constructionType);
		bool IsConstructing(int typeId);
		bool IsOperational(int typeId);

		bool IsConstructionQueueFull();
		bool AffordsAdmins(int typeId);

		ConstructionRequest GetConstructionRequest(int typeId);
		DynamicResource GetConstructionCost(int typeId, ConstructionType constructionType);
		TimeSpan GetConstructionTime(int typeId, ConstructionType constructionType);
	}
}
