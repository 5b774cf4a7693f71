/*
 * Shows one card inside a card selection dialog and toggles its selection. Setup creates a card
 * item under the container and shows how many copies the player owns. It also adds a Button on the
 * card's effect text label that routes clicks to OnPointerClick. A click on a selectable slot
 * needs AssignSelectionOnClick to have supplied the dialog. The slot then swaps the dialog's
 * selected slot and the overlays. Disabling the slot destroys its card item.
 */
using Prosper;
using Prosper.Attributes.Cards;
using Starborne.Client;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;
using System;
using Image = UnityEngine.UI.Image;
using TMPro;

public class CardSelectionSlot : MonoBehaviour
{
    public GameObject CardItemPrefab;
    public RectTransform CardContainer;
    public Image CardSelectionOverlay;

    public TextMeshProUGUI InventoryText;

    [HideInNormalInspector] public CardItem CardItem;
    /// <summary>
    /// This field gates clicks; Setup's isSelectable parameter only goes to the card item and does
    /// not set it.
    /// </summary>
    [HideInNormalInspector] public bool IsSelectable;

    private SelectCardDialog _cardSelectionDialog;

    protected void OnEnable()
    {
        Overlay(false);
    }

    protected void OnDisable()
    {
        if (CardItem != null)
        {
            Destroy(CardItem.gameObject);
            
            // CardItem is cleared so a later disable does not try to destroy the same object
            // again.
            CardItem = null;
        }
    }
    
    public void Setup(Card card, bool isSelectable=true)
    {
        // A null card leaves the slot empty, with no item, text or click handler.
        if (card != null)
        {
            var item = Instantiate(CardItemPrefab);
            item.transform.SetParent(CardContainer, false);
            
            CardItem = item.GetComponent<CardItem>();
            CardItem.Setup(card, isSelectable);
            CardItem.ShowDetailsOnClick = false;

            // The card's own image stops catching raycasts, so clicks reach the added label button
            // instead of the card item.
            CardItem.GetComponent<Image>().raycastTarget = false;

            var cCount = Player.Me.Inventory.GetCardCount(card.ID);

            // One copy reads "1 Copy"; any other count uses the plural, so 0 gives "0 Copies" and
            // 3 gives "3 Copies".
            if (cCount == 1)
            {
                InventoryText.text = "1 Copy";
            }
            else
            {
                InventoryText.text = cCount + " Copies";
            }

            var system = CardItem.EffectTextLabel.gameObject.AddComponent<Button>();
            system.onClick.AddListener(OnPointerClick);
        }
    }

    private void Overlay(bool state)
    {
        CardSelectionOverlay.enabled = state;
    }

    public void AssignSelectionOnClick(SelectCardDialog cardSelectionDialog)
    {
        _cardSelectionDialog = cardSelectionDialog;
    }

    public void OnPointerClick()
    {
        if (!IsSelectable)
            return;

        if (!_cardSelectionDialog)
        {
            throw new NullReferenceException("Missing reference to the Card Selection Dialog");
        }

        // The previously selected slot's overlay is cleared first, so at most one overlay stays
        // on.
        if (_cardSelectionDialog.SelectedCardSlot)
        {
            _cardSelectionDialog.SelectedCardSlot.Overlay(false);
        }

        // Clicking the already selected slot deselects it. Any other slot becomes the dialog's
        // selection and shows its overlay.
        if (_cardSelectionDialog.SelectedCardSlot == this)
        {
            _cardSelectionDialog.SetSelectedCardSlot(null);
            Overlay(false);
        }
        else
        {
            _cardSelectionDialog.SetSelectedCardSlot(this);
            Overlay(true);
        }
    }
}
