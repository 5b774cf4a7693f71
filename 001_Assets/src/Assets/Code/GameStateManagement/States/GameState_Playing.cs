/*
 * Game state whose start only writes a log message and whose dispose does nothing.
 */
using UnityEngine;

namespace Assets.Code.GameStateManagement.States
{
    public class GameState_Playing : IGameState
    {
        public GameState_Playing()
        {
        }

        public void Start(object parameters)
        {
            Debug.Log("Play state started");
        }

        public void Dispose()
        {
        }
    }
}
