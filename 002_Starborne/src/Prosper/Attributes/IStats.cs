/*
 * Indexer that returns the current double value of an attribute.
 */
namespace Prosper.Attributes
{
	public interface IStats
	{
		double this[Attrib attribute]{get;}
	}
}
