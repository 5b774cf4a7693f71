/*
 * Anything that exposes an IStats lookup of its attribute values.
 */
namespace Prosper.Attributes
{
	public interface IHazAttributes
	{
		IStats Stats{ get; }
	}
}
