/*
 * Keeps the map editor's display state in a static field and broadcasts each change through a
 * static event, so triggers anywhere in the scene can react.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Starborne.Client.MapEditor
{
    public class EditorStateHandler : MonoBehaviour
    {
        public static event Action<EditorDisplayState> EditorStateChanged;
        public static EditorDisplayState CurrentState;

        public EditorDisplayState InitialState = EditorDisplayState.Sectors;

        public static void SetState(EditorDisplayState state)
        {
            // Repeated requests are ignored, so listeners hear only real changes.
            if (CurrentState == state)
                return;

            CurrentState = state;
            EditorStateChanged?.Invoke(CurrentState);
        }

        public void ToggleState()
        {
            // Steps to the next enum value and wraps from Zones back to Systems.
            if (CurrentState == EditorDisplayState.Zones)
                CurrentState = EditorDisplayState.Systems;
            else
                CurrentState++;
            
            EditorStateChanged?.Invoke(CurrentState);
        }

        private void Start()
        {
            // The starting state is announced without the equality check, so listeners already
            // subscribed receive it.
            CurrentState = InitialState;
            
            EditorStateChanged?.Invoke(CurrentState);
        }
    }
}
