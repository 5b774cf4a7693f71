/*
 * Maps key commands, each with an optional modifier key, to inspector-assigned UnityEvents and
 * fires them each frame unless a UI InputField holds focus. A command's BehaviourType decides when
 * it fires: on key up, on key down with auto-repeat after a hold, at an interval while held,
 * alternating between two events, or as separate press and release events. The nested class also
 * supplies the inspector labels for its fields, and OnValidate disables the component when no
 * commands exist and rebuilds each command's display name. Public methods let UI events enable,
 * disable or toggle commands and flip objects or components.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using TeamUtility.IO;
using DravaRix;

public class KeyboardInput : MonoBehaviour
{
    [System.Serializable]
    public class KeyCommandEvent : UnityEvent { }

    [System.Serializable]
    public class KeyCommand
    {
        /// <summary>
        /// Normal fires on key up; NormalSpamable fires on key down and repeats once held past half
        /// a second; NormalRepeat fires while held; Toggle alternates OnKeyCommand and OnToggleOff
        /// on each key up; PressAndRelease fires OnKeyCommand on press and OnToggleOff on release.
        /// </summary>
        public enum BehaviourType { Normal, NormalSpamable, NormalRepeat, Toggle, PressAndRelease }

        [HideInInspector]
        public string Name;
        public KeyCode Key;
        [VisibleIf("Key", Is.NotEqualTo, "None")]
        public KeyCode Modifier;
        [VisibleIf("Key", Is.NotEqualTo, "None")]
        public BehaviourType Type;
        /// <summary>
        /// Seconds of unscaled time between repeats; Update reads it only for NormalSpamable and
        /// NormalRepeat.
        /// </summary>
        [VisibleIf("SpamIntervalVisible"), Range(0f, 0.3f)]
        public float SpamInterval;
        [VisibleIf("KeyCommandVisible")]
        public KeyCommandEvent OnKeyCommand;
        /// <summary>
        /// Current toggle state, flipped on every Toggle key up before the event is chosen.
        /// </summary>
        [VisibleIf("Type", Is.EqualTo, "Toggle", Label = "Initial Toggle State", LineOffset = -0.9f)]
        public bool Toggled;
        [VisibleIf("KeyToggleOffVisible")]
        public KeyCommandEvent OnToggleOff;

        /// <summary>
        /// Unscaled timestamps kept per command so hold and repeat timing is independent for each
        /// binding.
        /// </summary>
        [HideInInspector]
        public float TimeOfKeyDown;
        [HideInInspector]
        public float TimeOfLastSpam;
        public bool Enabled = true;

        /// <summary>
        /// Returns the label text for OnKeyCommand matching Type, or null when no key is bound.
        /// </summary>
        string KeyCommandVisible()
        {
            if (Key == KeyCode.None)
                return null;

            switch (Type)
            {
                case BehaviourType.Normal:
                case BehaviourType.NormalSpamable:
                    return "On Key Command";
                case BehaviourType.NormalRepeat:
                    return "On Key Down";
                case BehaviourType.Toggle:
                    return "On Toggle On";
                case BehaviourType.PressAndRelease:
                    return "On Press";
            }

            return "On Key Command";
        }

        /// <summary>
        /// Returns the label for OnToggleOff, which only Toggle and PressAndRelease use; null for
        /// every other type or when no key is bound.
        /// </summary>
        string KeyToggleOffVisible()
        {
            if (Key == KeyCode.None)
                return null;

            switch (Type)
            {
                case BehaviourType.Normal:
                case BehaviourType.NormalSpamable:
                case BehaviourType.NormalRepeat:
                    return null;
                case BehaviourType.Toggle:
                    return "On Toggle Off";
                case BehaviourType.PressAndRelease:
                    return "On Release";
            }

            return null;
        }

        string SpamIntervalVisible()
        {
            if (Key == KeyCode.None)
                return null;

            switch (Type)
            {
                case BehaviourType.NormalSpamable:
                    return "Spam Interval";
                case BehaviourType.NormalRepeat:
                    return "Repeat Interval";
            }

            return null;
        }
    }

    public KeyCommand[] KeyCommands;

    /// <summary>
    /// Caches the focused object and whether it lacks an InputField, so GetComponent runs only when
    /// the selection changes.
    /// </summary>
    GameObject _prevSelected;
    bool _prevWasNotInputField;

    void Update()
    {
        var selected = EventSystem.current == null ? null : EventSystem.current.currentSelectedGameObject;
        // Double negation uses Unity's object truth test, so a destroyed selection counts as none.
        if (!!selected)
        {
            if (selected != _prevSelected)
            {
                _prevWasNotInputField = !selected.GetComponent<InputField>();
            }
            _prevSelected = selected;
        }
        else
        {
            _prevSelected = null;
        }

        // Shortcuts are skipped while an InputField is focused, so typing into it does not trigger
        // them.
        if (!_prevSelected || _prevWasNotInputField)
        {

            foreach (var kc in KeyCommands)
            {
                if (kc.Enabled)
                {
                    if (kc.Type == KeyCommand.BehaviourType.PressAndRelease)
                    {
                        if (InputManager.GetKeyDown(kc.Key))
                            if (kc.Modifier == KeyCode.None || InputManager.GetKey(kc.Modifier))
                                kc.OnKeyCommand.Invoke();

                        // Releasing either the key or the modifier ends the press, so letting go
                        // of the modifier first still fires the release event.
                        if (InputManager.GetKeyUp(kc.Key) ||
                            kc.Modifier != KeyCode.None && InputManager.GetKeyUp(kc.Modifier))
                            kc.OnToggleOff.Invoke();
                    }
                    else if (kc.Type == KeyCommand.BehaviourType.NormalSpamable)
                    {
                        if (InputManager.GetKeyDown(kc.Key))
                            kc.TimeOfKeyDown = Time.unscaledTime;

                        // With SpamInterval 0.1 and the key pressed at t=0: fires at 0, then
                        // nothing until t passes 0.5, then at most once per 0.1s, checked once per
                        // frame.
                        if (InputManager.GetKeyDown(kc.Key) ||
                            InputManager.GetKey(kc.Key) && kc.TimeOfKeyDown < Time.unscaledTime - 0.5f && kc.TimeOfLastSpam < Time.unscaledTime - kc.SpamInterval)
                            if (kc.Modifier == KeyCode.None || InputManager.GetKey(kc.Modifier))
                            {
                                kc.OnKeyCommand.Invoke();
                                kc.TimeOfLastSpam = Time.unscaledTime;
                            }
                    }
                    else if (kc.Type == KeyCommand.BehaviourType.NormalRepeat)
                    {
                        // TimeOfLastSpam starts at zero, so the first held frame fires at once;
                        // with SpamInterval 0 it fires every frame the key is down.
                        if (InputManager.GetKey(kc.Key) && kc.TimeOfLastSpam < Time.unscaledTime - kc.SpamInterval)
                            if (kc.Modifier == KeyCode.None || InputManager.GetKey(kc.Modifier))
                            {
                                kc.OnKeyCommand.Invoke();
                                kc.TimeOfLastSpam = Time.unscaledTime;
                            }
                    }
                    else if (InputManager.GetKeyUp(kc.Key))
                    {
                        if (kc.Modifier == KeyCode.None || InputManager.GetKey(kc.Modifier))
                        {
                            if (kc.Type == KeyCommand.BehaviourType.Toggle)
                                ((kc.Toggled = !kc.Toggled) ? kc.OnKeyCommand : kc.OnToggleOff).Invoke();
                            else
                                kc.OnKeyCommand.Invoke();
                        }
                    }
                }
            }
        }
    }

    void OnValidate()
    {
        // An empty or null command list disables the component so Update never runs.
        var enabled = KeyCommands != null && KeyCommands.Length > 0;
        this.enabled = enabled;
        if (enabled)
        {
            foreach (var kc in KeyCommands)
                kc.Name = (kc.Modifier == KeyCode.None ? string.Empty : kc.Modifier + " + ") + kc.Key;
        }
    }

    public void ToggleKeyCommand(int index)
    {
        KeyCommands.IfNonNull(index, kc => kc.Enabled = !kc.Enabled);
    }

    public void EnableKeyCommand(int index)
    {
        KeyCommands.IfNonNull(index, kc => kc.Enabled = true);
    }

    public void DisableKeyCommand(int index)
    {
        KeyCommands.IfNonNull(index, kc => kc.Enabled = false);
    }

    public void ToggleGameObject(GameObject obj)
    {
        obj.SetActive(!obj.activeSelf);
    }

    public void ToggleBehaviour(Behaviour comp)
    {
        comp.enabled = !comp.enabled;
    }

    public void ToggleRenderer(Renderer comp)
    {
        comp.enabled = !comp.enabled;
    }
}
