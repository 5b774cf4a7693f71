/*
 * A positioned harvesting structure that lists both the cells it harvests and all the cells it
 * could harvest.
 */
using System.Collections.Generic;
using Prosper.Board;

namespace Prosper.GamePieces.Structures
{
	public interface IHarvestStructure : IStructure, IHazPosition, IHarvester
	{
		IEnumerable<Cell> GetHarvestedCells();
		IEnumerable<Cell> GetAllPotentialCells();
	}
}
