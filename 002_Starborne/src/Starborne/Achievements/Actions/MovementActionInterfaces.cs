namespace Starborne.Achievements.Actions
{
	/// <summary>
	/// A movement that was sent off.
	/// </summary>
	public interface IMovementStartedAction : IMovementAction
	{
	}

	/// <summary>
	/// A movement that reached its destination.
	/// </summary>
	public interface IMovementCompletedAction : IMovementAction
	{
	}

	/// <summary>
	/// A movement that was called back before it arrived.
	/// </summary>
	public interface IMovementCanceledAction : IMovementAction
	{
	}
}
