/*
 * Indexer that maps an attribute and a base value to a modified double value.
 */
namespace Prosper.Attributes
{
	public interface IModifiers
	{
		double this[Attrib attribute, double baseValue]{get;}
	}
}
