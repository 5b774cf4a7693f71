// Stand-in for TextMeshPro's input field and dropdown (TMPro TMP_InputField, TMP_Dropdown), which
// no registry serves: the text being edited within its limit, the chosen option, and the events a
// change raises. Nothing is drawn and no keys are read.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
	/// <summary>
	/// An editable text: a change raises onValueChanged, ending the edit raises onEndEdit.
	/// </summary>
	public class TMP_InputField : Selectable, IPointerClickHandler
	{
		public enum ContentType
		{
			Standard,
			IntegerNumber,
			Alphanumeric,
			Name,
		}

		public enum LineType
		{
			SingleLine,
			MultiLineNewline,
		}

		/// <summary>
		/// Checks a typed character: returns the character to add, or '\0' to add none.
		/// </summary>
		public delegate char OnValidateInput(string text, int charIndex, char addedChar);

		[Serializable]
		public class OnChangeEvent : UnityEvent<string>
		{
		}

		[Serializable]
		public class SubmitEvent : UnityEvent<string>
		{
		}

		string value = string.Empty;
		int limit;
		bool focused;
		int caretPosition;

		public OnChangeEvent onValueChanged = new OnChangeEvent();

		public SubmitEvent onEndEdit = new SubmitEvent();

		public OnValidateInput onValidateInput;

		public TMP_Text textComponent { get; set; }

		public ContentType contentType { get; set; }

		public LineType lineType { get; set; }

		/// <summary>
		/// The most characters the text may hold (0: no limit); a longer text is cut.
		/// </summary>
		public int characterLimit
		{
			get { return limit; }
			set
			{
				limit = Math.Max(value, 0);
				text = this.value;
			}
		}

		public string text
		{
			get { return value; }
			set
			{
				var v = value ?? string.Empty;
				if (limit > 0 && v.Length > limit)
				{
					v = v.Substring(0, limit);
				}
				if (v == this.value)
				{
					return;
				}
				this.value = v;
				if (textComponent != null)
				{
					textComponent.text = v;
				}
				onValueChanged.Invoke(v);
			}
		}

		public bool isFocused
		{
			get { return focused; }
		}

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
	/// A choice of one option from a list: a change of the chosen index raises onValueChanged,
	/// and the caption shows the chosen option's text.
	/// </summary>
	public class TMP_Dropdown : Selectable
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

		public TMP_Text captionText { get; set; }

		public List<OptionData> options
		{
			get { return list; }
			set
			{
				list = value ?? new List<OptionData>();
				RefreshShownValue();
			}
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
				RefreshShownValue();
				onValueChanged.Invoke(v);
			}
		}

		public void AddOptions(List<string> options)
		{
			foreach (var option in options)
			{
				list.Add(new OptionData(option));
			}
			RefreshShownValue();
		}

		public void AddOptions(List<OptionData> options)
		{
			list.AddRange(options);
			RefreshShownValue();
		}

		public void ClearOptions()
		{
			list.Clear();
			chosen = 0;
			RefreshShownValue();
		}

		/// <summary>
		/// Shows the chosen option's text in the caption.
		/// </summary>
		public void RefreshShownValue()
		{
			if (captionText != null)
			{
				captionText.text = chosen < list.Count ? list[chosen].text : string.Empty;
			}
		}
	}
}
