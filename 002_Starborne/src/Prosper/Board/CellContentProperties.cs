/*
 * Keeps a static table of cell content types keyed by id. Init must run before any lookup. It
 * builds the table with ToDictionary, so duplicate ids make Init throw.
 */
using System.Collections.Generic;
using System.Linq;

namespace Prosper.Board
{
	public static class CellContentProperties
	{
		private static Dictionary<int, CellContentType> _contentTypes;

		private static Dictionary<int, CellContentType> ContentTypes
		{
			get { return _contentTypes; }
		}

		public static void Init(List<CellContentType> types)
		{
			_contentTypes = types.ToDictionary(t => t.Id, t => t);
		}

		public static CellContentType GetTypeById(int id)
		{
			if (!ContentTypes.ContainsKey(id))
			{
				// An unknown id falls back to the type with id 0. If no type with id 0 was loaded,
				// this throws.
				return ContentTypes[0];
			}
			return ContentTypes[id];
		}

		public static IEnumerable<CellContentType> GetContentTypes()
		{
			return ContentTypes.Values;
		}
	}
}
