namespace Assets.Code.GameStateManagement
{
	/// <summary>
	/// The states of the game, one per GameState_* class. Login is the default value, the state the
	/// manager is in before any other starts.
	/// </summary>
	public enum GameState
	{
		Login,
		Joining,
		Loading,
		Playing,
		Disconnected
	}
}
