namespace Starborne.Commons.Events.Movers
{
	/// <summary>
	/// A mover that brings units home; a movement whose mover is one counts as a return movement.
	/// </summary>
	public interface IReturnMover : IMover
	{
	}
}
