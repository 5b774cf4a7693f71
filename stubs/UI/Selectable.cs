// Stand-in for the engine's UI controls (UnityEngine.UI Selectable, ColorBlock, Button, Toggle,
// ToggleGroup, Slider, Scrollbar): their state, the events they raise when it changes, and the
// click a pointer event makes. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>
	/// The tints a control's graphic takes in each state.
	/// </summary>
	[Serializable]
	public struct ColorBlock
	{
		public Color normalColor { get; set; }

		public Color highlightedColor { get; set; }

		public Color pressedColor { get; set; }

		public Color disabledColor { get; set; }

		public float colorMultiplier { get; set; }

		public float fadeDuration { get; set; }
	}

	/// <summary>
	/// A control that can be interacted with and selected.
	/// </summary>
	public class Selectable : UIBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, ISelectHandler, IDeselectHandler
	{
		static readonly List<Selectable> enabledSelectables = new List<Selectable>();

		bool interactableValue = true;

		public bool interactable
		{
			get { return interactableValue; }
			set { interactableValue = value; }
		}

		public ColorBlock colors { get; set; }

		public Graphic targetGraphic { get; set; }

		public Image image
		{
			get { return targetGraphic as Image; }
			set { targetGraphic = value; }
		}

		/// <summary>
		/// Whether the control takes input: interactable, and no canvas group above it turns
		/// interaction off.
		/// </summary>
		public virtual bool IsInteractable()
		{
			if (!interactableValue)
			{
				return false;
			}
			for (var t = transform; t != null; t = t.parent)
			{
				var group = t.GetComponent<CanvasGroup>();
				if (group != null && group.enabled)
				{
					if (!group.interactable)
					{
						return false;
					}
					if (group.ignoreParentGroups)
					{
						break;
					}
				}
			}
			return true;
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			enabledSelectables.Add(this);
		}

		protected override void OnDisable()
		{
			enabledSelectables.Remove(this);
			base.OnDisable();
		}

		/// <summary>
		/// Makes this the selected object of the current event system.
		/// </summary>
		public virtual void Select()
		{
			if (EventSystem.current != null)
			{
				EventSystem.current.SetSelectedGameObject(gameObject);
			}
		}

		/// <summary>
		/// The nearest enabled, interactable control below this one on screen, or null.
		/// </summary>
		public Selectable FindSelectableOnDown()
		{
			var here = transform.position;
			Selectable best = null;
			var bestScore = float.MaxValue;
			foreach (var other in enabledSelectables)
			{
				if (other == this || other == null || !other.IsInteractable())
				{
					continue;
				}
				var there = other.transform.position;
				var down = here.y - there.y;
				if (down <= 0f)
				{
					continue;
				}
				var across = there.x - here.x;
				var score = down * down + across * across;
				if (score < bestScore)
				{
					bestScore = score;
					best = other;
				}
			}
			return best;
		}

		public virtual void OnPointerEnter(PointerEventData eventData)
		{
		}

		public virtual void OnPointerExit(PointerEventData eventData)
		{
		}

		public virtual void OnPointerDown(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable())
			{
				Select();
			}
		}

		public virtual void OnPointerUp(PointerEventData eventData)
		{
		}

		public virtual void OnSelect(BaseEventData eventData)
		{
		}

		public virtual void OnDeselect(BaseEventData eventData)
		{
		}
	}

	/// <summary>
	/// A control that raises onClick when clicked with the left button.
	/// </summary>
	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}

		ButtonClickedEvent clicked = new ButtonClickedEvent();

		public ButtonClickedEvent onClick
		{
			get { return clicked; }
			set { clicked = value; }
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable())
			{
				clicked.Invoke();
			}
		}
	}

	/// <summary>
	/// An on/off control; in a group, switching one on switches the others off.
	/// </summary>
	public class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		bool on;
		ToggleGroup toggleGroup;

		public ToggleEvent onValueChanged = new ToggleEvent();

		public ToggleGroup group
		{
			get { return toggleGroup; }
			set
			{
				if (toggleGroup == value)
				{
					return;
				}
				if (toggleGroup != null)
				{
					toggleGroup.UnregisterToggle(this);
				}
				toggleGroup = value;
				if (toggleGroup != null)
				{
					toggleGroup.RegisterToggle(this);
					if (on)
					{
						toggleGroup.NotifyToggleOn(this);
					}
				}
			}
		}

		/// <summary>
		/// Switching raises onValueChanged; switching on turns the rest of the group off, and the
		/// last toggle on in a group that doesn't allow all off stays on.
		/// </summary>
		public bool isOn
		{
			get { return on; }
			set
			{
				if (on == value)
				{
					return;
				}
				if (!value && toggleGroup != null && !toggleGroup.allowSwitchOff && !toggleGroup.ActiveToggles().Any(t => t != this))
				{
					return;
				}
				on = value;
				if (on && toggleGroup != null)
				{
					toggleGroup.NotifyToggleOn(this);
				}
				onValueChanged.Invoke(on);
			}
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable())
			{
				isOn = !isOn;
			}
		}
	}

	/// <summary>
	/// Keeps at most one of its toggles on.
	/// </summary>
	public class ToggleGroup : UIBehaviour
	{
		readonly List<Toggle> toggles = new List<Toggle>();

		public bool allowSwitchOff { get; set; }

		public void RegisterToggle(Toggle toggle)
		{
			if (toggle != null && !toggles.Contains(toggle))
			{
				toggles.Add(toggle);
			}
		}

		public void UnregisterToggle(Toggle toggle)
		{
			toggles.Remove(toggle);
		}

		/// <summary>
		/// Switches off every other toggle of the group.
		/// </summary>
		public void NotifyToggleOn(Toggle toggle)
		{
			var allowed = allowSwitchOff;
			allowSwitchOff = true;
			foreach (var other in toggles.ToArray())
			{
				if (other != toggle && other != null)
				{
					other.isOn = false;
				}
			}
			allowSwitchOff = allowed;
		}

		public IEnumerable<Toggle> ActiveToggles()
		{
			return toggles.Where(t => t != null && t.isOn).ToList();
		}

		public bool AnyTogglesOn()
		{
			return toggles.Any(t => t != null && t.isOn);
		}

		public void SetAllTogglesOff()
		{
			var allowed = allowSwitchOff;
			allowSwitchOff = true;
			foreach (var toggle in toggles.ToArray())
			{
				if (toggle != null)
				{
					toggle.isOn = false;
				}
			}
			allowSwitchOff = allowed;
		}
	}

	/// <summary>
	/// A value between a minimum and a maximum, whole if asked; a change raises onValueChanged.
	/// </summary>
	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float>
		{
		}

		float min;
		float max = 1f;
		bool whole;
		float current;

		public SliderEvent onValueChanged = new SliderEvent();

		public float minValue
		{
			get { return min; }
			set
			{
				min = value;
				Set(current);
			}
		}

		public float maxValue
		{
			get { return max; }
			set
			{
				max = value;
				Set(current);
			}
		}

		public bool wholeNumbers
		{
			get { return whole; }
			set
			{
				whole = value;
				Set(current);
			}
		}

		public float value
		{
			get { return current; }
			set { Set(value); }
		}

		void Set(float input)
		{
			var v = Mathf.Clamp(input, Math.Min(min, max), Math.Max(min, max));
			if (whole)
			{
				v = Mathf.Round(v);
			}
			if (v == current)
			{
				return;
			}
			current = v;
			onValueChanged.Invoke(v);
		}
	}

	/// <summary>
	/// A scroll bar: a position between 0 and 1; a change raises onValueChanged.
	/// </summary>
	public class Scrollbar : Selectable
	{
		public enum Direction
		{
			LeftToRight = 0,
			RightToLeft = 1,
			BottomToTop = 2,
			TopToBottom = 3,
		}

		[Serializable]
		public class ScrollEvent : UnityEvent<float>
		{
		}

		float current;

		public ScrollEvent onValueChanged = new ScrollEvent();

		public Direction direction { get; set; }

		public float value
		{
			get { return current; }
			set
			{
				var v = Mathf.Clamp01(value);
				if (v == current)
				{
					return;
				}
				current = v;
				onValueChanged.Invoke(v);
			}
		}
	}
}
