namespace Prosper.Attributes.Effects.Context
{
	/// <summary>
	/// A context that carries nothing, so only conditions that hold without any context pass
	/// against it.
	/// </summary>
	public class Context : IContext
	{
	}
}
