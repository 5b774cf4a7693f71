// Stand-in for the sheet importer's IGoogle2uRow (Google2u), which no registry serves: the type
// a generated table's GetGenRow returns. The client calls nothing on it.
namespace Google2u
{
	/// <summary>
	/// One row of a table generated from a sheet.
	/// </summary>
	public interface IGoogle2uRow
	{
	}
}
