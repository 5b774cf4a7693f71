/*
 * Unit sizes: Undefined (0), Light (1) and Heavy (2). None is an alias of Undefined.
 */
namespace Prosper
{
	public enum UnitSize
	{
		Undefined,
		Light,
		Heavy,
		None = Undefined
	}
}
