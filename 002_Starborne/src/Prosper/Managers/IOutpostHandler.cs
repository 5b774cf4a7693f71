/*
 * Finds outposts by id, by hex, by subtype or by owning station, and exposes a settable index
 * handler.
 */
using System.Collections.Generic;
using Prosper.Entities.Outposts;
using Prosper.Entities.Stations;
using Starborne.Shared.Commons.Managers.Handlers;

namespace Prosper.Managers
{
	public interface IOutpostHandler
	{
		#region General Methods

		Outpost WithId(int id);
		Outpost At(HexIndex pos);

		/// <summary>
		/// T narrows the result to one outpost subtype.
		/// </summary>
		IEnumerable<T> All<T>() where T : Outpost;
		IEnumerable<Outpost> For(Station station);

		#endregion

		OutpostIndexHandler IndexHandler { get; set; }
	}
}
