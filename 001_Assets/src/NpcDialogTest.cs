/*
 * Spawns a confirmation dialog under this object at startup. It registers a client logger, then
 * wires the dialog to a callback that logs a message.
 */
using Prosper;
using Prosper.ClientModel;
using UnityEngine;

public class NpcDialogTest : MonoBehaviour {

	public GameObject Dialog;

	void Start () {
		GameObject dialog = Instantiate(Dialog);
        // Passing false keeps the prefab's local layout instead of its world position.
        dialog.transform.SetParent(gameObject.transform, false);
        DebugLogger.RegisterLogger(new ClientLogger());
		DebugLogger.Log("Started!");
        BoxedAction bacPn = new BoxedAction(LogSuccessMessage);
		ConfirmationDialog firstTimeDialog = dialog.GetComponent<ConfirmationDialog>();
        firstTimeDialog.Setup("This is my title", "This is my message", bacPn);
	}

    void LogSuccessMessage()
    {
        DebugLogger.Log("AWWW YEAH!");
    }
    
	void Update () {
	}
}
