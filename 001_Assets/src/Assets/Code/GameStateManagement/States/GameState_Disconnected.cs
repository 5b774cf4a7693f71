using UnityEngine;

namespace Assets.Code.GameStateManagement.States
{
	/// <summary>
	/// This game state is run when the user gets disconnected from the server.
	/// </summary>
	public class GameState_Disconnected : IGameState
	{
		/// <summary>
		/// Both methods do nothing, so entering this state only disposes the previous one.
		/// </summary>
		public void Start(object parameters)
		{
		}

        public void Dispose()
        {
        }
	}
}
