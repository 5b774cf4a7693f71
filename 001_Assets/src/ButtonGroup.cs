/*
 * Keeps one button of a group visually selected by giving it a color block whose normal color is
 * SelectedColor, while every other button gets the plain block. OnValidate reruns Start so
 * inspector edits apply at once, and Start selects the first button.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonGroup : MonoBehaviour {
	public Color NormalColor, HighlightedColor, PressedColor, SelectedColor, DisabledColor;

	[Range(0,2)]
	public float ColorMultiplier;

	public float FadeDuration;

	public Button[] Buttons;

	ColorBlock _normalColors, _selectedColors;

	public void OnValidate() {
		Start();
	}

	public void Start() {
		_normalColors = new ColorBlock();
		_selectedColors = new ColorBlock();

		_selectedColors.normalColor = SelectedColor;
		var color = NormalColor;
		_selectedColors.disabledColor = color;
		_normalColors.disabledColor = color;
		_normalColors.normalColor = color;
		color = HighlightedColor;
		_selectedColors.highlightedColor = color;
		_normalColors.highlightedColor = color;
		color = PressedColor;
		_selectedColors.pressedColor = color;
		_normalColors.pressedColor = color;
		var num = ColorMultiplier;
		_selectedColors.colorMultiplier = num;
		_normalColors.colorMultiplier = num;
		num = FadeDuration;
		_selectedColors.fadeDuration = num;
		_normalColors.fadeDuration = num;

		Select(0);
	}

	public void Select(int index) {
		// Out-of-range indices, including any index when Buttons is empty, leave the current
		// colors untouched.
		if(index < 0 || index >= Buttons.Length) return;
		foreach (var btn in Buttons) { btn.colors = _normalColors; }

		Buttons[index].colors = _selectedColors;
	}
}
