/*
 * A context that carries another context of type T, which must itself be an IContext, returned by
 * GetContext.
 */
namespace Prosper.Attributes.Effects.Context
{
	public interface IHazContext<T> : IContext where T : IContext
	{
		T GetContext();
	}
}
