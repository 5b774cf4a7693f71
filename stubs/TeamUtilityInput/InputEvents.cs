// Stand-in for TeamUtility's input events (TeamUtility.IO InputEvent, InputEventType, InputState,
// InputEventManager), which no registry serves: named actions raised when their key goes down, is
// held or goes up, and named axes whose value is handed on while it is off zero.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace TeamUtility.IO
{
	public enum InputEventType
	{
		Key,
		Axis,
	}

	/// <summary>When a key event is raised: the frame its key goes down, each frame it is held, the frame it goes up.</summary>
	public enum InputState
	{
		JustPressed,
		Pressed,
		JustReleased,
	}

	/// <summary>
	/// A named action raised when its key goes down, or a named axis handed its value.
	/// </summary>
	[Serializable]
	public class InputEvent
	{
		[Serializable]
		public class ActionEvent : UnityEvent
		{
		}

		[Serializable]
		public class AxisEvent : UnityEvent<float>
		{
		}

		public string name;

		public InputEventType eventType;

		public KeyCode keyCode;

		public InputState inputState;

		public string axisName;

		public ActionEvent onAction;

		public AxisEvent onAxis;

		public InputEvent(string name)
		{
			this.name = name;
			onAction = new ActionEvent();
		}
	}

	/// <summary>
	/// Holds the input events in force and raises, each frame, those whose key went down and
	/// those of an axis that is off zero, with the axis value.
	/// </summary>
	public class InputEventManager : MonoBehaviour
	{
		List<InputEvent> events = new List<InputEvent>();

		public List<InputEvent> InputEvents
		{
			get { return events; }
		}

		/// <summary>
		/// Puts the given events in force: in place of the current ones, or, merging, added to
		/// them with an event of the same name replaced.
		/// </summary>
		public void Set(List<InputEvent> inputEvents, bool merge)
		{
			if (!merge)
			{
				events = inputEvents == null ? new List<InputEvent>() : new List<InputEvent>(inputEvents);
				return;
			}
			if (inputEvents == null)
			{
				return;
			}
			foreach (var inputEvent in inputEvents)
			{
				events.RemoveAll(e => e.name == inputEvent.name);
				events.Add(inputEvent);
			}
		}

		static bool IsRaised(InputEvent inputEvent)
		{
			switch (inputEvent.inputState)
			{
				case InputState.Pressed:
					return InputManager.GetKey(inputEvent.keyCode);
				case InputState.JustReleased:
					return InputManager.GetKeyUp(inputEvent.keyCode);
				default:
					return InputManager.GetKeyDown(inputEvent.keyCode);
			}
		}

		void Update()
		{
			foreach (var inputEvent in events.ToArray())
			{
				if (inputEvent.eventType == InputEventType.Key && IsRaised(inputEvent))
				{
					inputEvent.onAction?.Invoke();
				}
				else if (inputEvent.eventType == InputEventType.Axis)
				{
					var value = InputManager.GetAxis(inputEvent.axisName);
					if (value != 0f)
					{
						inputEvent.onAxis?.Invoke(value);
					}
				}
			}
		}
	}
}
