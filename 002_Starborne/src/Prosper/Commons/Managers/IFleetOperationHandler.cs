/*
 * Handles an operation for a mover type T through a Start call and a Complete call.
 */
using Starborne.Commons.Events.Movers;

namespace Prosper.Commons.Managers
{
	public interface IFleetOperationHandler<T> where T : IMover
	{
	    void Start(T mover);
        void Complete(T mover);
	}
}
