// Stand-in for the engine's UnityEngine.UI InputField and Dropdown: the text being edited, the
// chosen option, and the events a change raises. Nothing is drawn and no keys are read.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>
	/// An editable text; a change raises onValueChanged, and ending the edit raises onEndEdit.
	/// </summary>
	public class InputField : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class OnChangeEvent : UnityEvent<string>
		{
		}

		[Serializable]
		public class SubmitEvent : UnityEvent<string>
		{
		}

		string value = string.Empty;
		bool focused;

		public OnChangeEvent onValueChanged = new OnChangeEvent();

		public SubmitEvent onEndEdit = new SubmitEvent();

		public string text
		{
			get { return value; }
			set
			{
				var v = value ?? string.Empty;
				if (v == this.value)
				{
					return;
				}
				this.value = v;
				onValueChanged.Invoke(v);
			}
		}

		public bool isFocused
		{
			get { return focused; }
		}

		int caretPosition;

		/// <summary>
		/// Puts the caret after the last character.
		/// </summary>
		public void MoveTextEnd(bool shift)
		{
			caretPosition = value.Length;
		}

		public void ActivateInputField()
		{
			focused = true;
		}

		public void DeactivateInputField()
		{
			if (!focused)
			{
				return;
			}
			focused = false;
			onEndEdit.Invoke(value);
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable())
			{
				ActivateInputField();
			}
		}

		public override void OnSelect(BaseEventData eventData)
		{
			base.OnSelect(eventData);
			ActivateInputField();
		}

		public override void OnDeselect(BaseEventData eventData)
		{
			DeactivateInputField();
			base.OnDeselect(eventData);
		}
	}

	/// <summary>
	/// A choice of one option from a list; a change of the chosen index raises onValueChanged.
	/// </summary>
	public class Dropdown : Selectable
	{
		[Serializable]
		public class DropdownEvent : UnityEvent<int>
		{
		}

		/// <summary>
		/// One option: its text.
		/// </summary>
		[Serializable]
		public class OptionData
		{
			public OptionData(string text)
			{
				this.text = text;
			}

			public string text { get; set; }
		}

		List<OptionData> list = new List<OptionData>();
		int chosen;

		public DropdownEvent onValueChanged = new DropdownEvent();

		public List<OptionData> options
		{
			get { return list; }
			set { list = value ?? new List<OptionData>(); }
		}

		/// <summary>
		/// The index of the chosen option, kept within the list.
		/// </summary>
		public int value
		{
			get { return chosen; }
			set
			{
				var v = Mathf.Clamp(value, 0, Math.Max(list.Count - 1, 0));
				if (v == chosen)
				{
					return;
				}
				chosen = v;
				onValueChanged.Invoke(v);
			}
		}

		public void AddOptions(List<string> options)
		{
			foreach (var option in options)
			{
				list.Add(new OptionData(option));
			}
		}

		public void AddOptions(List<OptionData> options)
		{
			list.AddRange(options);
		}

		public void ClearOptions()
		{
			list.Clear();
			chosen = 0;
		}
	}
}
