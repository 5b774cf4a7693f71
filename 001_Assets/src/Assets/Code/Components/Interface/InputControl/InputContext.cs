/*
 * Lets a UI object announce itself as the active input context through the static AssignContext
 * and DismissContext events. The inspector-chosen AssignmentMethod picks which callback raises the
 * assign event: enable, pointer click, pointer enter or select. DismissMethod likewise picks
 * disable, pointer exit or deselect for the dismiss event. Either event can also be triggered
 * directly. The object carries a serialized InputEvent list and a MergeWithManager flag for
 * subscribers to read.
 */
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using TeamUtility.IO;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Code.Components.Interface.InputControl
{
    public class InputContext : MonoBehaviour, ISelectHandler, IDeselectHandler, IPointerClickHandler,
        IPointerEnterHandler, IPointerExitHandler
    {
        /// <summary>
        /// Because the event is static, one subscription hears every instance, and handlers tell
        /// them apart by the passed context.
        /// </summary>
        public static event Action<InputContext> AssignContext;

        public static event Action<InputContext> DismissContext;

        public ContextAssignmentMethod AssignmentMethod;

        public ContextDismissMethod DismissMethod;

        public bool MergeWithManager;

        public string ContextName;
        
        [SerializeField]
        private List<InputEvent> _inputEvents;
        
        public List<InputEvent> InputEvents { get { return _inputEvents; } }
        
        public InputEvent GetEvent(int index)
        {
            // Negative or too-large indices give null instead of throwing.
            return index >= 0 && index < _inputEvents.Count ? _inputEvents[index] : null;
        }
        
        [UsedImplicitly]
        private void OnEnable()
        {
            // Only the callback matching the chosen method raises the event, and the other
            // callbacks do nothing.
            if (AssignmentMethod == ContextAssignmentMethod.OnEnable)
                TriggerAssignContext();
        }

        [UsedImplicitly]
        private void OnDisable()
        {
            if (DismissMethod == ContextDismissMethod.OnDisable)
                TriggerDismissContext();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (AssignmentMethod == ContextAssignmentMethod.OnPointerClick)
                TriggerAssignContext();
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (AssignmentMethod == ContextAssignmentMethod.OnPointerEnter)
                TriggerAssignContext();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (DismissMethod == ContextDismissMethod.OnPointerExit)
                TriggerDismissContext();
        }

        public void OnSelect(BaseEventData eventData)
        {
            if (AssignmentMethod == ContextAssignmentMethod.OnSelect)
                TriggerAssignContext();
        }

        public void OnDeselect(BaseEventData eventData)
        {
            if (DismissMethod == ContextDismissMethod.OnDeselect)
                TriggerDismissContext();
        }
        
        public void TriggerAssignContext()
        {
            // The event is null when nobody has subscribed, so the check avoids invoking it.
            if (AssignContext != null)
                AssignContext(this);
        }
        
        public void TriggerDismissContext()
        {
            if (DismissContext != null)
                DismissContext(this);
        }
    }
}
