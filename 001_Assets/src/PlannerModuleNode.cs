/*
 * Shows one station module slot in the planner: its card art, a hover tooltip, and buttons to
 * assign or remove a card. Setup binds the slot and wires the buttons. Display reads the station's
 * card in that slot and builds the tooltip. Both end in SetModuleCard, which switches the visuals
 * between empty and filled. The button handlers use the station stored by Display, so Display must
 * run before a click.
 */
using Assets.Code.Components.Interface;
using Assets.UI_Resources.UI_Scripts;
using Prosper.Attributes.Cards;
using Prosper.Client.Localization;
using Prosper.Entities.Stations;
using Prosper.Localization;
using Sirenix.OdinInspector;
using Starborne.Client.Handlers;
using Starborne.Shared.Commons.Attributes.Cards.Slots;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class PlannerModuleNode : PlannerNodeBase
{
    [Title("Module Node")]
    public Image ModuleCardImage;
    public HoverTooltip HoverTooltip;
    public Button AddModuleCardButton;
    public Button RemoveModuleCardButton;
    private Card _selectedModuleCard;
    private Station _station;
    private StationModuleSlot _slotConfig;

    public StationModuleSlot StationModuleSlot
    {
        get { return _slotConfig; }
    }

    public void SetModuleCard(Card card)
    {
        _selectedModuleCard = card;
        if (_selectedModuleCard == null)
        {
            ModuleCardImage.sprite = SingletonSerializedMonoBehaviour<UIImageHandler>.Instance.GenericTransparentSprite;
            ModuleCardImage.gameObject.SetActive(false);
            RemoveModuleCardButton.gameObject.SetActive(false);
            AddModuleCardButton.interactable = true;
        }
        else
        {
            ModuleCardImage.gameObject.SetActive(true);
            // The card-type background shows at once and is replaced when the artwork callback
            // delivers its sprite.
            ModuleCardImage.sprite = SingletonSerializedMonoBehaviour<UIImageHandler>.Instance.GetCardTypeBackground(_selectedModuleCard.Type);
            SingletonSerializedMonoBehaviour<UIImageHandler>.Instance.GetCardArtwork(_selectedModuleCard.ImageID, sprite => { ModuleCardImage.sprite = sprite; });
            // The remove button appears only when the slot configuration allows removal; this
            // reads _slotConfig, so Setup must have run.
            RemoveModuleCardButton.gameObject.SetActive(!_slotConfig.CanNotRemove);
            AddModuleCardButton.interactable = false;
        }
    }

    public void Display(Station station)
    {
        _station = station;

        Card card = null;

        if (_station != null)
        {
            //Get any cards available
            var cardAttachment = _station.Cards.GetCardInSlot(_slotConfig.Index);
            if (cardAttachment != null) card = cardAttachment.Card;
        }

        StringBuilder messageBuilder = new StringBuilder();

        if (card != null)
        {
            TooltipHelper.ToToolTip(card, messageBuilder);
        }
        else
        {
            // A non-negative RequiredCardId marks the slot as reserved for that card, so the
            // card's name and details lead the tooltip.
            if (StationModuleSlot != null && StationModuleSlot.RequiredCardId >= 0)
            {
                Card requiredCard = CardHandler.GetCardWithId(StationModuleSlot.RequiredCardId);
                CardInfo requiredCardInfo = Localize.Card(requiredCard);
                string name = requiredCardInfo.Name;
                string description = requiredCardInfo.DetailsText;
                messageBuilder.AppendLine($"Reserved for '{name}'\n\n{description}");
            }


            messageBuilder.AppendLine(UI_Manager.Secondary("LMB to Assign Card"));
        }

        HoverTooltip.ToolTipText = messageBuilder.ToString();

        SetModuleCard(card);
    }

    public void Setup(StationModuleSlot moduleSlot)
    {
        _slotConfig = moduleSlot;
        // Resets the visuals to empty until Display supplies the station's card.
        SetModuleCard(null);

        var requiredCard = CardHandler.GetCardWithId(_slotConfig.RequiredCardId);

        // Clearing listeners first keeps repeated Setup calls from stacking click handlers.
        AddModuleCardButton.onClick.RemoveAllListeners();
        AddModuleCardButton.onClick.AddListener(() =>
        {
            var dialog = SingletonMonoBehaviour<UI_PanelManager>.Instance.Show<SelectCardDialog>();
            // The message is a callback, so the dialog's card count is checked when the text is
            // needed, not when the button is clicked.
            dialog.SetupModule(_station, _slotConfig.Index, () => dialog.TotalCardCount == 0 ? $"You have no '{requiredCard.Name}' cards." : "Select a card.");
        });

        RemoveModuleCardButton.onClick.RemoveAllListeners();
        RemoveModuleCardButton.onClick.AddListener(() =>
        {
            var dialog = SingletonMonoBehaviour<UI_PanelManager>.Instance.ToggleGenericDialog();
            dialog.Setup("Removing this card from the slot will destroy the card.\n\nAre you sure?.", "Yes", "No", () =>
            {
                // The attachment is looked up again when the user confirms, so the card removed is
                // whatever sits in the slot at that moment.
                var cardAttachment = _station.Cards.GetCardInSlot(_slotConfig.Index);
                StationHandler.Instance.RemoveCard(_station, cardAttachment);
            });
        });
    }
}
