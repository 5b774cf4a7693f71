namespace Prosper.Attributes.Effects.Context
{
	/// <summary>
	/// Root of the effect contexts: what a condition is checked against. It has no members; a
	/// condition looks for the I*Context interface it understands and fails when none is there.
	/// </summary>
	public interface IContext
	{
	}
}
