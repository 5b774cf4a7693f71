/*
 * Dialog that shows a header, a message and a recipe's cost together with a resource pool, and
 * destroys its own GameObject when closed.
 */
using Prosper.Attributes.Materials;
using Prosper.Client.UI.Inventory;
using Prosper;
using UnityEngine;
using UnityEngine.UI;

public class PaymentError : MonoBehaviour {

    public Text HeaderText;
    public Text ConfirmationMessage;
    public RecipieDisplay CostDisplay;

    public virtual void Setup(string headerText, string confirmationMessage, Recipe recipe, DynamicResource pool) {
        HeaderText.text = headerText;
        ConfirmationMessage.text = confirmationMessage;
        CostDisplay.DisplayRecipe(recipe, pool);
    }

    public void OnClose() {

        // Deactivating first hides the dialog immediately, since Destroy only takes effect at the
        // end of the frame.
        this.gameObject.SetActive(false);
        Destroy(this.gameObject);
        Prosper.DebugLogger.Log("Confirmation Dialog destroyed");
    }
}
