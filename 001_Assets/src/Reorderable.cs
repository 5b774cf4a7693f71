/*
 * Property attribute carrying a set of display flags; the parameterless form turns on dragging,
 * the header and both add and remove buttons.
 */
using UnityEngine;

public sealed class Reorderable : PropertyAttribute
{
	[System.Flags]
	public enum DisplaySettings : byte
	{
		None                      = 0,
		Draggable                 = 1,
		DisplayHeader             =     (byte)1 << 1,
		DisplayAddButton          =     (byte)1 << 2,
		DisplayRemoveButton       =     (byte)1 << 3,
		DisplayAddAndRemoveButtons = DisplayAddButton | DisplayRemoveButton,
		/// <summary>
		/// Default combines 1, 2, 4 and 8 into 15, so every flag is set.
		/// </summary>
		Default                   = Draggable | DisplayHeader | DisplayAddAndRemoveButtons
	}

	public DisplaySettings Settings;


	public Reorderable()
	{
		Settings = DisplaySettings.Default;
	}

	public Reorderable(DisplaySettings settings)
	{
		Settings = settings;
	}
}
