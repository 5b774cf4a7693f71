/*
 * Names three ways of combining attribute values: Sum (0), Max (1) and Min (2).
 */
namespace Prosper.Attributes
{
	public enum AttributeBehavior
	{
		Sum,
		Max,
		Min,
	}
}
