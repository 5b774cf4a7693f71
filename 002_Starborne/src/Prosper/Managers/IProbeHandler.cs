/*
 * Finds probes by hex, by owner or by id, and tests whether a hex holds any probe.
 */
using System.Collections.Generic;
using Starborne.Commons.Entities.Detection;

namespace Prosper.Managers
{
	public interface IProbeHandler
	{
		IEnumerable<AProbe> GetProbesAt(HexIndex pos);
		bool HasProbe(HexIndex pos);
		IEnumerable<AProbe> For(Player prober);
		AProbe WithId(int iD);
	}
}
