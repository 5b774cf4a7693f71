/*
 * While enabled, listens for editor state changes and fires one of two UnityEvents, depending on
 * whether the new state matches this trigger's State.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Starborne.Client.MapEditor
{
    public class EditorStateTrigger : MonoBehaviour
    {
        public EditorDisplayState State;
        [SerializeField]
        public UnityEvent OnCorrectState;
        [SerializeField]
        public UnityEvent OnIncorrectState;

        private void OnEnable()
        {
            EditorStateHandler.EditorStateChanged += OnEditorStateChanged;
        }

        private void OnDisable()
        {
            // Unsubscribing stops the static event from calling a disabled or destroyed trigger.
            EditorStateHandler.EditorStateChanged -= OnEditorStateChanged;
        }
        
        private void OnEditorStateChanged(EditorDisplayState state)
        {
            // Only the next change fires these events; enabling the trigger does not replay the
            // current state.
            if (State == state)
                OnCorrectState.Invoke();
            else
                OnIncorrectState.Invoke();
        }
    }
}
