/*
 * Shows a detail window for one card: its rendered item, restrictions, flavour and details text, a
 * debug effect listing, and a crafting section whose contents depend on the card's Breakdown type
 * (resources, mercenaries or prestige). Either Setup overload fills the window; the attached-card
 * overload also records the holding station or fleet so the remove flow can later detach the card.
 * Craft, breakdown and disband buttons send server operations, and the craft and breakdown buttons
 * also fade out the value label they used. The window rebuilds its crafting section when a craft
 * or breakdown response with return code 0 arrives or the player's inventory changes, which clones
 * fresh labels to fade back in. Listeners are added in Start and removed in OnDestroy.
 */
using System.Collections.Generic;
using System.Text;
using Assets.Code.Components.Interface;
using Assets.UI_Resources.UI_Scripts;
using Assets.UI_Resources.UI_Scripts.Panels;
using DG.Tweening;
using ExitGames.Client.Photon;
using Prosper;
using Prosper.Attributes.Cards;
using Prosper.Attributes.Effects;
using Prosper.Attributes.RestrictionsConditions;
using Prosper.Board;
using Prosper.Client.Localization;
using Prosper.Entities.Empires;
using Prosper.Entities.Stations;
using Prosper.Inventory;
using Prosper.Localization;
using Prosper.UI;
using Starborne.Client.Assets.Code;
using Starborne.Client.Assets.Code.Components.Network;
using Starborne.Client.Handlers;
using Starborne.Commons.Attributes.Cards;
using Starborne.Commons.Networking;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CardWindow : ViewElementFade
{
    [HeaderAttribute("Card Window")]
    public DebugDetails DebugDetails;

    public GameObject CardItemPrefab;

    public RectTransform CardItemContainer;
    public TextMeshProUGUI RestrictionText;
    public TextMeshProUGUI FlavourLabel;
    public TextMeshProUGUI DetailsLabel;
    /// <summary>
    /// BreakdownResLabel, PrestigeCraftValueLabel and PrestigeBreakdownValueLabel serve only as
    /// templates: Start hides them and CopyLabel clones them, and the clone is what receives text
    /// and animation.
    /// </summary>
    public TextMeshProUGUI BreakdownResLabel;
    public TextMeshProUGUI DisbandLabel;
    public TextMeshProUGUI PrestigeCraftValueLabel;
    public TextMeshProUGUI PrestigeBreakdownValueLabel;
    public TextMeshProUGUI AttachedInfo;
    public TextMeshProUGUI RemoveFromSlotButtonText;

    public TextMeshProUGUI CraftingDetailsLabel;
    public Button CraftButton;
    public Button PrestigeBreakdownButton;
    public Button ResourcesBreakdownButton;
    public Button DisbandButton;

    [Header("Containers")]
    public GameObject RestrictionContainer;
    public GameObject ResourcesContainer;
    public GameObject PrestigeContainer;
    public GameObject CraftDetailsContainer;
    public GameObject MercenaryContainer;
    public GameObject AdminContainer;
    public GameObject RemoveContainer;
    [HideInNormalInspector]
    public CardItem CardItem;

    /// <summary>
    /// Set only by the attached-card Setup overload; while it is null, OnRemoveFromSlotClicked
    /// throws.
    /// </summary>
    private ICardHolder _aCardContainer;
    private AttachedCard _attachedCard;

    /// <summary>
    /// Live clones of the template labels. Null means no clone is showing: AnimLabel nulls a field
    /// as soon as its fade-out starts, and the next UpdateCraftingElements call creates a new clone
    /// through CopyLabel.
    /// </summary>
    private TextMeshProUGUI _currentBreakdownResLabel;
    private TextMeshProUGUI _currentPrestigeCraftValueLabel;
    private TextMeshProUGUI _currentPrestigeBreakdownValueLabel;
    /// <summary>
    /// Seconds used by every fade and move tween in this window.
    /// </summary>
    private const float _duration = 1f;
    private UnityAnalyticsIntegration _analytics = new UnityAnalyticsIntegration();


    public override void Start()
    {
        // Craft and breakdown responses go to the same handler, which refreshes the crafting
        // section only when the return code is 0.
        NetworkRelay.AddListener(OperationCode.BreakDownCard, OnPrestigeMayHaveChanged);
        NetworkRelay.AddListener(OperationCode.CraftCard, OnPrestigeMayHaveChanged);
        PlayerHandler.PlayerInventoryChanged += OnPlayerInventoryChanged;

        PrestigeCraftValueLabel.gameObject.SetActive(false);
        PrestigeBreakdownValueLabel.gameObject.SetActive(false);
        BreakdownResLabel.gameObject.SetActive(false);

        base.Start();
    }

    public override void OnDestroy()
    {
        NetworkRelay.RemoveListener(OperationCode.BreakDownCard, OnPrestigeMayHaveChanged);
        NetworkRelay.RemoveListener(OperationCode.CraftCard, OnPrestigeMayHaveChanged);
        PlayerHandler.PlayerInventoryChanged -= OnPlayerInventoryChanged;

        base.OnDestroy();
    }

    /// <summary>
    /// Used for a card sitting in a station or fleet slot. The delegated call passes
    /// showCraftingSection false and isAttached true, so the crafting and admin sections are hidden
    /// and the remove section is shown. For a holder that is neither a station nor a fleet, both
    /// placeholders format as empty strings.
    /// </summary>
    public void Setup(AttachedCard attachedCard, ICardHolder aCardContainer)
    {
        _attachedCard = attachedCard;
        _aCardContainer = aCardContainer;
        Setup(attachedCard.Card, false, true);
        string text = "This card is attached to the {0} '{1}'";
        string cardholderText = string.Empty;
        string cardholderName = string.Empty;
        if (_aCardContainer is StationCardContainer)
        {
            cardholderText = "global_station".Loc();
            cardholderName = ((StationCardContainer) _aCardContainer).Station.Name;
        }
        else if (_aCardContainer is FleetCardContainer)
        {
            cardholderText = "global_officer".Loc();
            cardholderName = ((FleetCardContainer) _aCardContainer).Fleet.Name;
        }

        AttachedInfo.text = string.Format(text, cardholderText, cardholderName);
        RemoveFromSlotButtonText.text = "Remove";

    }

    /// <summary>
    /// Can be called again on the same window; each call re-renders the new card into the existing
    /// CardItem and rebuilds the other sections.
    /// </summary>
    public void Setup(Card item, bool showCraftingSection = true, bool isAttached = false)
    {
        Card card = item;
        CardInfo info = Localize.Card(card);
        if (CardItem == null)
        {
            GameObject go = Instantiate(CardItemPrefab);
            go.transform.SetParent(CardItemContainer, false);
            CardItem = go.GetComponent<CardItem>();
        }

        CardItem.Setup(card);
        ParseRestrictions(card);
        FlavourLabel.text = info.FlavorText;
        DetailsLabel.text = info.DetailsText;

        // Admin tools appear only when the admin handler reports admin rights, the player record
        // is not itself flagged admin, and the card is not in a slot.
        AdminContainer.SetActive(AdminHandler.IsAdmin && !PlayerManager.Me.IsAdmin && !isAttached);
        // The remove button needs both an attached card and a hidden crafting section.
        RemoveContainer.SetActive(isAttached && !showCraftingSection);

        if (card == null)
            throw new System.NullReferenceException();

        // A card without a Breakdown has nothing to craft, break down or disband, so the crafting
        // section is forced off whatever the caller asked.
        if (card.Breakdown == null)
            showCraftingSection = false;
        
        if (showCraftingSection)
        {
            UpdateCraftingElements();
            
            CraftDetailsContainer.SetActive(true);
        }
        else
        {
            ResourcesContainer.SetActive(false);
            PrestigeContainer.SetActive(false);
            CraftDetailsContainer.SetActive(false);
            MercenaryContainer.SetActive(false);
        }
        
        SetupDebugDetails(card);
    }

    /// <summary>
    /// Builds the debug text: the localized name and a blank line, then for each effect a line with
    /// the effect and its target attribute name, one dash line per condition and a blank separator
    /// line, using TextMeshPro style tags.
    /// </summary>
    private void SetupDebugDetails(Card item)
    {
        StringBuilder sb = new StringBuilder();
        CardInfo cardInfo = Localize.Card(item);
        sb.AppendLine(cardInfo.Name);
        sb.AppendLine();

        foreach (Effect effect in item.Effects)
        {
            sb.AppendLine(string.Format("<style=\"primary\">{0}</style> {1}", effect, effect.TargetAttribute.GetAttributeName()));
            foreach (ICondition cond in effect.Conditions)
            {
                sb.AppendLine(string.Format("- <style=\"ternary\">{0}</style>", cond));
            }

            sb.AppendLine();
        }

        DebugDetails.Setup(sb.ToString());
    }


    /// <summary>
    /// Rebuilds the crafting section from the card in CardItem, so Setup must have run first. The
    /// three type checks are independent ifs, each setting all three containers itself; for a
    /// Breakdown of any other type the containers keep whatever state they already had. enough
    /// means at least one copy is in the inventory.
    /// </summary>
    private void UpdateCraftingElements()
    {
        Card card = CardItem.Card;
        int id = card.ID;

        int count = Player.Me.Inventory.GetCardCount(id);
        bool enough = count > 0;

        // Recreates any clone that AnimLabel destroyed, before the branches below write into them.
        CopyLabel(BreakdownResLabel, ref _currentBreakdownResLabel);
        CopyLabel(PrestigeCraftValueLabel, ref _currentPrestigeCraftValueLabel);
        CopyLabel(PrestigeBreakdownValueLabel, ref _currentPrestigeBreakdownValueLabel);
        //Setup Values
        //resources
        if (card.Breakdown is ResourceGiver)
        {
            Station station = CellSelector.SelectedCell.Station;
            ResourcesContainer.SetActive(enough);
            PrestigeContainer.SetActive(false);
            MercenaryContainer.SetActive(false);
            // Without a station on the selected cell the multiplier is 1. Amounts are multiplied
            // and then truncated: 100 metals at efficiency 0.85 shows 85, and 15 gas at 0.5 shows
            // 7.
            double rateEfficiency = CellSelector.SelectedCell.Station == null ? 1 : CellSelector.SelectedCell.Station.Stats[Prosper.Attrib.RefiningEfficiency];
            string sheetName = "ResIcons";
            ResourceGiver attr = (ResourceGiver) card.Breakdown;
            var output = string.Empty;
            // A resource with a zero amount gets no sprite, so a card that yields only crystals
            // shows a single icon.
            if (attr.Metals > 0)
                output += string.Format("<sprite=\"{0}\" name=\"Metal\">{1}  ", sheetName, (int)(attr.Metals * rateEfficiency));
            if (attr.Gas > 0)
                output += string.Format("<sprite=\"{0}\" name=\"Gas\">{1}  ", sheetName, (int)(attr.Gas * rateEfficiency));
            if (attr.Crystals > 0)
                output += string.Format("<sprite=\"{0}\" name=\"Crystal\">{1}", sheetName, (int)(attr.Crystals * rateEfficiency));

            _currentBreakdownResLabel.text = output;

            ResourcesBreakdownButton.interactable = attr.Metals > 0 || attr.Gas > 0 || attr.Crystals > 0 && station != null;
            CraftingDetailsLabel.text = string.Format("In Inventory : {0}",
                UI_Manager.Primary(count.ToString()));
        }
        //mercenaries
        if (CardItem.Card.Breakdown is MercenaryGiver)
        {
            ResourcesContainer.SetActive(false);
            PrestigeContainer.SetActive(false);
            MercenaryContainer.SetActive(true);
            MercenaryGiver attr = (MercenaryGiver) card.Breakdown;
            // The quantity in this text is the literal "2"; the received card's name comes from
            // looking up attr.CardId.
            DisbandLabel.text = string.Format("Disband {0} to receive {1}x {2}",
                card.Name.Positive(),
                "2",
                CardHandler.GetCardWithId(attr.CardId).Name.Positive());
            // Disbanding needs at least one copy in the inventory.
            DisbandButton.interactable = enough;
            CraftingDetailsLabel.text = string.Format("In Inventory : {0}",
                UI_Manager.Primary(count.ToString()));
        }

        //prestige
        if (CardItem.Card.Breakdown is PrestigeGiver)
        {
            ResourcesContainer.SetActive(false);
            PrestigeContainer.SetActive(true);
            MercenaryContainer.SetActive(false);

            // Crafting is offered only when the player can craft the card and its cost is
            // positive, so a card with MineralCost 0 cannot be crafted from this window.
            bool enoughPres = (Player.Me.CanCraft(card) && card.MineralCost > 0);
            string preString = (enoughPres ? string.Empty : "<color=red>") + "<sprite=\"ResIcons\" name=\"Prestige\">" + card.MineralCost + (!enoughPres ? string.Empty : "</color>");
            string tooltipString = enoughPres ? string.Format("Spend {0} to craft", "<sprite=\"ResIcons\" name=\"Prestige\">" + card.MineralCost) : UI_Manager.Negative("Not enough prestige to craft this card");
            _currentPrestigeCraftValueLabel.text = UI_Manager.AddTooltip(preString, tooltipString);
            CraftButton.interactable = enoughPres;

            PrestigeGiver attr = (PrestigeGiver)card.Breakdown;
            string preString2 = "<sprite=\"ResIcons\" name=\"Prestige\">" + attr.Prestige;
            string tooltipString2 = "Breakdown to receive " + "<sprite=\"ResIcons\" name=\"Prestige\">" + attr.Prestige;
            _currentPrestigeBreakdownValueLabel.text = UI_Manager.AddTooltip(preString2, tooltipString2);
            // Breaking down needs a positive prestige yield and at least one copy owned.
            PrestigeBreakdownButton.interactable = attr.Prestige <= 0 ? false : enough;

            CraftingDetailsLabel.text = string.Format("In Inventory : {0}\nPrestige: {1}",
                UI_Manager.Primary(count.ToString()),
                "<sprite=\"ResIcons\" name=\"Prestige\">" + UI_Manager.Primary(Player.Me.Prestige.ToString()));
        }
    }

    /// <summary>
    /// Clones the template only while the field is empty; if copy already holds a label it returns
    /// at once. The clone is placed under the template's parent, activated because the template is
    /// hidden, and faded from alpha 0 to 1 over _duration.
    /// </summary>
    private static void CopyLabel(TextMeshProUGUI original, ref TextMeshProUGUI copy)
    {
        if (copy != null)
        {
            return;
        }

        GameObject objCopy = Instantiate(original.gameObject, original.transform.parent, true);
        copy = objCopy.GetComponent<TextMeshProUGUI>();
        copy.gameObject.SetActive(true);
        copy.alpha = 0f;
        copy.DOFade(1f, _duration);

    }
    /// <summary>
    /// Passive cards hide the restriction block; for any other type, TooltipHelper writes the
    /// restrictions into RestrictionText.
    /// </summary>
    public void ParseRestrictions(Card card)
    {
        if (card.Type == CardType.Passive)
        {
            RestrictionContainer.SetActive(false);
            return;
        }
        StringBuilder passiveBuilder = new StringBuilder();
        RestrictionContainer.SetActive(true);
        TooltipHelper.RestrictionsToString(card, passiveBuilder);
        RestrictionText.text = passiveBuilder.ToString();
    }

    #region Reactive

    /// <summary>
    /// Shows a confirmation dialog; only the Yes choice calls RequestRemoveFromSlot. The holder
    /// word falls back to "UNKNOWN" for a holder that is neither a station nor a fleet.
    /// </summary>
    public void OnRemoveFromSlotClicked()
    {
        if (_attachedCard == null || _aCardContainer == null)
        {
            throw new System.InvalidOperationException("Remove button was clicked with a null attached card and cardcontainer. It should not be visible.");
        }

        var dialog = UI_PanelManager.Instance.ToggleGenericDialog();
        string cardholderText = "UNKNOWN";
        if (_aCardContainer is StationCardContainer)
        {
            cardholderText = "global_station".Loc();
        }
        else if (_aCardContainer is FleetCardContainer)
        {
            cardholderText = "global_officer".Loc();
        }
        dialog.Setup(string.Format("Removing this card from the {0} will destroy the card.\n\nAre you sure?.", cardholderText), "Yes", "No",
            RequestRemoveFromSlot);
    }

    /// <summary>
    /// Asks the station or fleet handler to remove the card from its holder and then dismisses this
    /// window; for any other holder type nothing is sent, but the window still closes.
    /// </summary>
    public void RequestRemoveFromSlot()
    {
        StationCardContainer asStationCardContainer = _aCardContainer as StationCardContainer;
        if (asStationCardContainer != null)
        {
            StationCardContainer stationCardContainer = asStationCardContainer;
            StationHandler.Instance.RemoveCard(stationCardContainer.Station, _attachedCard);
        }
        else
        {
            FleetCardContainer asFleetCardContainer = _aCardContainer as FleetCardContainer;
            if (asFleetCardContainer != null)
            {
                FleetCardContainer fleetCardContainer = asFleetCardContainer;
                FleetHandler.Instance.RemoveCard(fleetCardContainer.Fleet, _attachedCard);
            }
        }

        UI_PanelManager.Instance.Dismiss(gameObject);
    }

    /// <summary>
    /// The value label fades out before the request is sent; a new clone appears once
    /// UpdateCraftingElements runs again after a successful response or an inventory change.
    /// </summary>
    public void OnCraftClicked()
    {
        AnimLabel(ref _currentPrestigeCraftValueLabel);
        RequestCraft();
    }

    public void OnBreakdownToPrestigeClicked()
    {
        AnimLabel(ref _currentPrestigeBreakdownValueLabel);
        RequestBreakdown();
    }

    public void OnBreakdownToResClicked()
    {
        AnimLabel(ref _currentBreakdownResLabel);
        RequestBreakdown();
    }


    /// <summary>
    /// Disbanding sends the same breakdown operation as the breakdown buttons but animates no
    /// label.
    /// </summary>
    public void OnDisbandClicked()
    {
        RequestBreakdown();
    }


    /// <summary>
    /// Sends a chat message whose text is a givecard command followed by the player id and the card
    /// id.
    /// </summary>
    public void OnDebugGiveCardClicked()
    {
        NetworkRelay.SendOperation(
            OperationCode.ChatMessage, 
            new ParameterPair(
                ParameterCode.Message,
                string.Format("givecard {0} {1}", Player.Me.Id, CardItem.Card.ID)));
    }
    public void OnClickedGiveCardToPlayer()
    {
        AdminHandler.GiveCardToPlayer(Player.Me.Id, CardItem.Card.ID);
    }

    public void OnClickedRemoveCardFromPlayer()
    {
        AdminHandler.RemoveCardFromPlayer(PlayerManager.Me.Id, CardItem.Card.ID);
    }

    /// <summary>
    /// Fades the label to alpha 0 and moves it to local y 25 over _duration, destroying its
    /// GameObject when the fade completes. The caller's field is cleared at once so CopyLabel makes
    /// a fresh clone on the next refresh; the local toDestroy keeps the reference for the
    /// completion callback.
    /// </summary>
    private void AnimLabel(ref TextMeshProUGUI label)
    {
        if (label == null)
        {
            // warn
            Debug.LogWarning("no label to animate", gameObject);
            return;
        }

        TextMeshProUGUI toDestroy = label;

        label.DOFade(0f, _duration).
            OnComplete(() => Destroy(toDestroy.gameObject));

        toDestroy.transform.DOLocalMoveY(25f, _duration);

        label = null;
    }
    #endregion

    #region Networking

    /// <summary>
    /// Shared by both breakdown buttons and by disband. The station id is added only for resource
    /// breakdowns while the selected cell has a station, so every other breakdown sends only the
    /// card id. Analytics are recorded before the operation is sent.
    /// </summary>
    private void RequestBreakdown()
    {
        var card = this.CardItem.Card;
        bool isResource = card.Breakdown is ResourceGiver;
        var station = CellSelector.SelectedCell.Station;
        var parmPairs = new List<ParameterPair>
        {
            new ParameterPair(ParameterCode.CardReference, card.ID)
        };
        if (isResource && station != null)
            parmPairs.Add(new ParameterPair(ParameterCode.StationReference, station.Id));
        _analytics.CardBrokenDown(card);
        NetworkRelay.SendOperation(OperationCode.BreakDownCard, parmPairs.ToArray());
    }

    private void RequestCraft()
    {
        _analytics.CardCrafted(CardItem.Card);
        NetworkRelay.SendOperation(OperationCode.CraftCard, new ParameterPair(ParameterCode.CardReference, CardItem.Card.ID));
    }
    #endregion

    #region Callbacks

    /// <summary>
    /// Does nothing while the window is toggled off; a response with a nonzero return code leaves
    /// the section unchanged.
    /// </summary>
    private void OnPrestigeMayHaveChanged(OperationResponse response)
    {
        if (!ToggledOn)
            return;


        if (response.ReturnCode == 0)
            UpdateCraftingElements();

    }

    /// <summary>
    /// Refreshes counts and button states after any inventory change while the window is on.
    /// </summary>
    private void OnPlayerInventoryChanged()
    {
        if (!ToggledOn)
            return;

        UpdateCraftingElements();
    }

    #endregion


}
