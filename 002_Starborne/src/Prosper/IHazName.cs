/*
 * Anything that exposes a string Name.
 */
namespace Prosper
{
	public interface IHazName
	{
		string Name { get; }
	}
}
