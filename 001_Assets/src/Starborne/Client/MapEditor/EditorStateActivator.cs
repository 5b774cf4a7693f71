/*
 * Lets a UI event switch the map editor to the State set in the inspector.
 */
using UnityEngine;

namespace Starborne.Client.MapEditor
{
    public class EditorStateActivator : MonoBehaviour
    {
        public EditorDisplayState State;

        public void TriggerState()
        {
            EditorStateHandler.SetState(State);
        }
    }
}
