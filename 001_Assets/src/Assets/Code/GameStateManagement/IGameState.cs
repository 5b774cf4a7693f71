namespace Assets.Code.GameStateManagement
{
	/// <summary>
	/// One state of the GameStateManager: started with the parameters the state change carries, and
	/// disposed when the manager leaves it.
	/// </summary>
	public interface IGameState
	{
		void Start(object parameters);

		void Dispose();
	}
}
