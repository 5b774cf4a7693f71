/*
 * Looks up stations: all of them, those ruled by an empire id, one by station id, or the one at a
 * hex.
 */
using System.Collections.Generic;
using Prosper.Entities.Stations;

namespace Prosper.GamePieces.Structures
{
	public interface IStationHandler
	{
		IEnumerable<Station> GetStations();
		IEnumerable<Station> GetRuledBy(int empireId);
		Station GetStation(int id);
		Station At(HexIndex position);
	}
}
