/*
 * Implements the game-state interface with an empty constructor, start and dispose, so entering or
 * leaving this state does nothing.
 */
using ExitGames.Client.Photon;
using Prosper;

namespace Assets.Code.GameStateManagement.States
{
    public class GameState_Login : IGameState
    {
        public GameState_Login()
        {
        }

        public void Start(object parameters)
        {
        }

        public void Dispose()
        {
        }
    }
}
