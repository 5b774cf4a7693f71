/*
 * Static entry point that forwards dialog requests to whichever DialogHandler last registered,
 * throwing UnassignedReferenceException when none is registered. The overloads that take a dialog
 * signature first read the PlayerPrefs key made of the signature plus "_disabled". A value above
 * zero means the player opted out, so the confirm action runs at once and no dialog appears.
 */
using System;
using Prosper.Attributes.Materials;
using Prosper.Entities.Stations;
using UnityEngine;

namespace Prosper.Client.UI
{
    /// <summary>
    /// To Use Dialog Manager, you must first place in your scene a prefab with a DialogHandler Script on it. 
    /// Once you have placed the prefab in the scene, you may use the following methods to display different dialogs.
    /// </summary>
    [Obsolete("Use UI_PanelManager instead where possible")]
    public static class DialogManager {
        static DialogHandler _handler;
        static DialogHandler Handler {
            get {
                if (_handler == null) throw new UnassignedReferenceException("DialogManager: No handler assigned");
                return _handler;
            }
        }

        public static void AssignHandler(DialogHandler handler) {
            _handler = handler;
        }
        /// <summary>
        /// Clears only when the disposed handler is the registered one, so if handler B registered
        /// after A, A's later destruction leaves B in place.
        /// </summary>
        public static void HandlerDisposed(DialogHandler handler) {
            if (_handler == handler) {
                _handler = null;
            }
        }

        public static void ShowConfirmationDialog(String header, String message, IBoxedAction onConfirm) {
            Handler.ShowConfirmationDialog(header, message, onConfirm);
        }

        public static void ShowConfirmationDialog(String dialogSignature, String header, String message, IBoxedAction onConfirm)
        {
            // PlayerPrefs.GetInt returns 0 for a missing key, so the dialog shows for a signature
            // the player never opted out of; the key is written as 1 when a dialog closes with its
            // don't-show-again toggle on.
            if (PlayerPrefs.GetInt(dialogSignature + "_disabled") > 0) { onConfirm.Execute(); }
            else { 
                Handler.ShowConfirmationDialog(dialogSignature, header, message, onConfirm);
            }
        }

        public static void ShowPaymentConfirmationDialog(String header, String message, Recipe recipe, IBoxedAction onConfirm) {
            Handler.ShowPaymentConfirmationDialog(header, message, recipe, onConfirm);
        }

        public static void ShowPaymentConfirmationDialog(String dialogSignature, String header, String message, Recipe recipe, IBoxedAction onConfirm)
        {
            if (PlayerPrefs.GetInt(dialogSignature + "_disabled") > 0) { onConfirm.Execute(); }
            else { 
                Handler.ShowPaymentConfirmationDialog(dialogSignature, header, message, recipe, onConfirm);
            }
        }

        public static void ShowCreateFleetDialog() {
            Handler.ShowCreateFleetDialog();
        }

        public static void ShowPaymentError(String header, String message, Recipe cost, Station payer) {
            Handler.ShowPaymentError(header, message, cost, payer);
        }
    }
}
