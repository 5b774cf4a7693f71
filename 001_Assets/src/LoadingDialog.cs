/*
 * Shows a spinner with a message, then a colored result line, and closes the parent
 * DialogContainer after TimeUntilClose seconds. Open must run first: it stores both result texts
 * and looks up the container that WaitAndClose later disables.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class LoadingDialog : MonoBehaviour
{
    private DialogContainer DialogContainer;

    public Color ResultFailureColor;
    public Color ResultSuccessColor;

    public TextMeshProUGUI LoadingMessage;
    public TextMeshProUGUI LoadingResult;
    public GameObject LoadingProgress;

    public float TimeUntilClose;

    private string _resultSuccess;
    private string _resultFailure;

    /// <summary>
    /// Runs when the container closes, resetting the message and stored result texts for the next
    /// Open.
    /// </summary>
    void OnDisable()
    {
        LoadingMessage.text = string.Empty;
        _resultSuccess = string.Empty;
        _resultFailure = string.Empty;
    }

    public void Open(string message, string resultSuccess, string resultFailure)
    {
        LoadingMessage.text = message;
        LoadingResult.gameObject.SetActive(false);
        _resultSuccess = resultSuccess;
        _resultFailure = resultFailure;

        DialogContainer = GetComponentInParent<DialogContainer>();
        if (DialogContainer == null)
        {
            // Open fails here unless some ancestor carries a DialogContainer.
            throw new System.NullReferenceException("LoadingDialog needs to be a child of the DialogContainer object.");
        }
        LoadingProgress.SetActive(true);
    }

    public void OnLoadingCompleted(bool isSuccess)
    {
        LoadingResult.gameObject.SetActive(true);
        LoadingResult.text = isSuccess ? _resultSuccess : _resultFailure;
        LoadingResult.color = isSuccess ? ResultSuccessColor : ResultFailureColor;

        LoadingProgress.SetActive(false);

        StartCoroutine(WaitAndClose());
    }

    IEnumerator WaitAndClose()
    {
        // WaitForSeconds counts scaled time, so a paused time scale holds the dialog open.
        yield return new WaitForSeconds(TimeUntilClose);
        DialogContainer.gameObject.SetActive(false);
    }
}
