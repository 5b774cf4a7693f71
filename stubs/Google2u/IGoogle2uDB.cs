// Stand-in for the sheet importer's IGoogle2uDB (Google2u), which no registry serves: the mark
// that the generated table classes (Google2u.Localization) carry. The client calls nothing on it.
namespace Google2u
{
	/// <summary>
	/// A table generated from a sheet.
	/// </summary>
	public interface IGoogle2uDB
	{
	}
}
