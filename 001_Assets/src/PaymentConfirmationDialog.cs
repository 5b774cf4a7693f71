using System;
using Prosper.Attributes.Materials;
using Prosper.Client.UI.Inventory;
using UnityEngine;
using UnityEngine.UI;

public class PaymentConfirmationDialog : MonoBehaviour {
    [SerializeField]
    [Tooltip("The signature of this dialog. DO NOT EDIT!")]
    private string _dialogSignature;

    public Text HeaderText;
    public Text ConfirmationMessage;
    public RecipieDisplay CostDisplay;
    public Button ConfirmButton;
    public Toggle DontShowAgain;

    public virtual void Setup(string headerText, string confirmationMessage, Recipe recipe, IBoxedAction confirmationMethod) {
        HeaderText.text = headerText;
        ConfirmationMessage.text = confirmationMessage;
        CostDisplay.DisplayRecipe(recipe);
        ConfirmButton.onClick.AddListener(() => { confirmationMethod.Execute(); });
    }

    public void Setup(String dialogSignature, String header, String message, Recipe recipe, IBoxedAction onConfirm) {
        _dialogSignature = dialogSignature;
        Setup(header, message, recipe, onConfirm); //will automatically call setup from the derived class. 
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
