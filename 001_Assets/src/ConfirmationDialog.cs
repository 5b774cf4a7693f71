using System;
using UnityEngine;
using UnityEngine.UI;

public class ConfirmationDialog : MonoBehaviour {
    [SerializeField]
    [Tooltip("The signature of this dialog. DO NOT EDIT!")]
    private string _dialogSignature;

    public Text HeaderText;
    public Text ConfirmationMessage;
    public Button ConfirmButton;
    public Toggle DontShowAgain;

    public virtual void Setup(string headerText, string confirmationMessage, IBoxedAction confirmationMethod) {
        HeaderText.text = headerText;
        ConfirmationMessage.text = confirmationMessage;
        if (confirmationMethod != null) { 
            ConfirmButton.onClick.AddListener(() => { confirmationMethod.Execute(); });
        } else {
            this.ConfirmButton.gameObject.SetActive(false);
        }
    }

    public void Setup(String dialogSignature, String header, String message, IBoxedAction onConfirm) {
        _dialogSignature = dialogSignature;
        Setup(header, message, onConfirm); //will automatically call setup from the derived class. 
        DontShowAgain.gameObject.SetActive(true);
    }

    public void OnClose() {
        if (this.DontShowAgain.gameObject.activeSelf && DontShowAgain.isOn && _dialogSignature.Length > 0) {
            PlayerPrefs.SetInt(_dialogSignature + "_disabled", 1);
        }
        this.gameObject.SetActive(false);
        Destroy(this.gameObject);
        Prosper.DebugLogger.Log("Confirmation Dialog destroyed");
    }
}
