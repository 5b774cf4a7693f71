/*
 * A board body with a content type and a name that is changed through SetName.
 */
using Prosper.Board;

namespace Starborne.Commons.Board.Galaxy
{
	public interface INamedBody
	{
		CellContentType ContentType { get; }
		string Name { get; }

		void SetName(string name);
	}
}
