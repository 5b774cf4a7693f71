/*
 * Reads and writes the system clipboard by routing text through a throwaway UnityEngine
 * TextEditor's Paste and Copy.
 */
using UnityEngine;
public static class Clipboard
{
	public static string Value
	{
		get
		{
			TextEditor textEditor = new TextEditor();
			textEditor.Paste();
			return textEditor.content.text;
		}
		set
		{
			TextEditor textEditor = new TextEditor();
			textEditor.content = new GUIContent(value);
			textEditor.OnFocus();
			textEditor.Copy();
		}
	}
}
