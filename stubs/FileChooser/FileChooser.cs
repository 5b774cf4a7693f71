// Stand-in for the file-chooser dialog plugin that the support-ticket window opens to pick an
// image, which no registry serves: setup opens the dialog for a mode and an extension filter and
// keeps them; the window's callbacks stay until a choice is reported. Nothing is drawn.
using System;
using UnityEngine;

/// <summary>
/// File dialog: setup shows it, CallbackYes receives the chosen path, CallbackNo a cancel.
/// </summary>
public class FileChooser : MonoBehaviour
{
	public enum OPENSAVE
	{
		OPEN,
	}

	public Action<string> CallbackYes;
	public Action CallbackNo;

	/// <summary>The mode of the last setup.</summary>
	public OPENSAVE Mode { get; private set; }

	/// <summary>The allowed extensions of the last setup, '|'-separated, e.g. "png|jpg".</summary>
	public string Filter { get; private set; }

	public void setup(OPENSAVE mode, string filter)
	{
		Mode = mode;
		Filter = filter;
		gameObject.SetActive(true);
	}
}
