/*
 * Scene component that builds dialogs from prefabs under its own transform; it registers itself
 * with DialogManager on Start and unregisters on destroy. Each Show method first destroys every
 * existing child, instantiates the matching prefab and parents it here. Most then pass their
 * arguments to the dialog's Setup. The overloads with a signature use the Setup variant that also
 * shows the don't-show-again toggle.
 */
using System;
using Prosper.Attributes.Materials;
using Prosper.Entities.Stations;
using UnityEngine;

namespace Prosper.Client.UI
{
    public class DialogHandler : MonoBehaviour
    {
        public GameObject confirmationDialogPrefab, paymentConfirmationDialogPrefab, createFleetDialogPrefab, payementErrorPrefab;

        void Start()
        {
            DialogManager.AssignHandler(this);
        }

        void OnDestroy()
        {
            Clear();
            // Unregistering only clears DialogManager's handler if it is still this instance.
            DialogManager.HandlerDisposed(this);
        }

        internal void ShowConfirmationDialog(String header, String message, IBoxedAction onConfirm)
        {
            Clear();
            GameObject go = (GameObject)Instantiate(confirmationDialogPrefab);
            // Passing false keeps the prefab's local position, rotation and scale relative to this
            // parent instead of preserving its world placement.
            go.transform.SetParent(this.transform, false);
            ConfirmationDialog script = go.GetComponent<ConfirmationDialog>();
            script.Setup(header, message, onConfirm);
        }

        internal void ShowConfirmationDialog(String dialogSignature, String header, String message, IBoxedAction onConfirm)
        {
            Clear();
            GameObject go = (GameObject)Instantiate(confirmationDialogPrefab);
            go.transform.SetParent(this.transform, false);
            ConfirmationDialog script = go.GetComponent<ConfirmationDialog>();
            script.Setup(dialogSignature, header, message, onConfirm);
        }


        internal void Clear() {
            // Destroy is deferred until the end of the frame, so destroying children while
            // enumerating the transform does not disturb the loop, and the old dialogs still exist
            // for the rest of that frame.
            foreach (Transform child in transform) GameObject.Destroy(child.gameObject);
        }

        internal void ShowPaymentConfirmationDialog(String header, String message, Recipe recipe, IBoxedAction onConfirm) {
            Clear();
            GameObject go = (GameObject)Instantiate(paymentConfirmationDialogPrefab);
            go.transform.SetParent(this.transform, false);
            PaymentConfirmationDialog script = go.GetComponent<PaymentConfirmationDialog>();
            script.Setup(header, message, recipe, onConfirm);
        }

        internal void ShowPaymentConfirmationDialog(String dialogSignature, String header, String message, Recipe recipe, IBoxedAction onConfirm)
        {
            Clear();
            GameObject go = (GameObject)Instantiate(paymentConfirmationDialogPrefab);
            go.transform.SetParent(this.transform, false);
            PaymentConfirmationDialog script = go.GetComponent<PaymentConfirmationDialog>();
            script.Setup(dialogSignature, header, message, recipe, onConfirm);
        }

        internal void ShowCreateFleetDialog() {
            Clear();
            GameObject go = (GameObject)Instantiate(createFleetDialogPrefab);
            // This dialog gets no Setup call; it is shown as the prefab defines it.
            go.transform.SetParent(this.transform, false);
        }

        internal void ShowPaymentError(String header, String message, Recipe cost, Station payer) {
            Clear();
            GameObject go = (GameObject)Instantiate(payementErrorPrefab);
            go.transform.SetParent(this.transform, false);
            PaymentError script = go.GetComponent<PaymentError>();
            // Only the payer's current resources reach the dialog, not the station itself.
            script.Setup(header, message, cost, payer.CurrentResources);
        }
    }
}
