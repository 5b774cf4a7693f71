/*
 * Paged card picker. Each Setup variant selects owned cards for one kind of target (fleet or
 * station slot, station module slot, reward cards, fleet event quests, builders for a
 * construction) and wraps them in a filter. It then hands off to the common Setup, which stores
 * the target, filter and callbacks and rebuilds the results. UpdateSearchResults runs the filter
 * with the search text and the requirements toggle, recounts the pages and shows the first one.
 * Previous and Next move within that count. Slots for valid cards select themselves through
 * SetSelectedCardSlot, which enables Assign. AssignCard then dispatches on the target's runtime
 * type and fires the assign callback.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Assets.Code.Components.Interface;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels.CardSelection;
using Starborne.Client.Handlers;
using Starborne.Shared.Commons.Attributes.Cards.Slots;
using Prosper;
using Prosper.Attributes.Cards;
using Prosper.ClientObjects.Requests;
using Prosper.Entities.Stations;
using Prosper.GameEvents;
using Prosper.Handlers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(PanelHeader))]
public class SelectCardDialog : ViewElementFade {

	[Header("Select Card Dialog")]
	// Prefab to instantiate for each card item.
	public GameObject CardSlotPrefab;
	
	public RectTransform List;
	public TMP_InputField InputField;
	
	// Im Board/Inder Station
	public Button AssignButton;

	public Button PreviousButton;
	public Button NextButton;
	public TextMeshProUGUI SearchInfoLabel;
	
	public TextMeshProUGUI SelectionInfoLabel;
	
	public ToggleCustom FulfilledRequirementsToggle;
	public ToggleCustom TimedDurationToggle;
	public ToggleCustom InfiniteDurationToggle;
	
	public int CardsPerPage;
	
	/// <summary>
	/// Cleared whenever a page is redrawn or a toggle changes. AssignCard reads it without a null
	/// check, so it relies on Assign being clickable only while a slot is selected.
	/// </summary>
	[HideInNormalInspector] public CardSelectionSlot SelectedCardSlot;	// set via inspector callback (onClick)

	private int _resultsCount;
	
	private int _currentPage;
	private int _totalPages;
	
	/// <summary>
	/// Read by Count and again by each page's Skip/Take. If the filter returns a deferred query,
	/// each pass reruns it.
	/// </summary>
	private IEnumerable<Card> _filteredCards;

	/// <summary>
	/// Its runtime type (Fleet, Station, FleetEvent or ConstructionRequest) chooses the handler in
	/// AssignCard.
	/// </summary>
	private object                   _target;
	/// <summary>
	/// Only the fleet, station and module setups assign this. Other setups leave the previous
	/// value, and only the Fleet and Station branches of AssignCard read it.
	/// </summary>
	private CardSlotIndex            _targetSlotIndex;
	private ACardSelectionFilter     _filter;
	private Func<string>             _onUpdate;
	private Action                   _onAssignClicked;

    /// <summary>
    /// Reads the stored filter, so it is only meaningful after a Setup call.
    /// </summary>
    public int TotalCardCount { get { return _filter.CardCount; } }

    public override void Update() {
		base.Update();

		if(ToggledOn && _onUpdate != null) {
            // Runs every frame while the dialog is shown, so callback text replaces the clearing
            // done by SetSelectedCardSlot on the next frame.
            SelectionInfoLabel.text = _onUpdate();
		}
	}

	public override void Init(AViewElement parent = null) {
		base.Init(parent);
		
		PanelHeader.SetupHeader("Search Inventory");
	}

    public void Setup(object target, CardDuration durationType, ACardSelectionFilter filter, Func<string> onUpdate, Action onAssignClicked) {
		// Old slots are cleared before the new filter is stored. Assign stays disabled until a
		// valid slot is clicked.
		Clear();
		
		_target   = target;
		_filter   = filter;
		AssignButton.interactable = false;
		_onUpdate = onUpdate;
		_onAssignClicked = onAssignClicked;

		UpdateSearchResults();
	}
	
	// FOR BOARD
	// ==============================
	public void Setup(Fleet fleet, CardDuration durationType, CardSlotIndex targetSlotIndex, Func<string> onUpdate = null, Action onAssignClicked = null) {
		_targetSlotIndex = targetSlotIndex;
		
		// Only cards in the fleet's attachment group with the requested duration are listed.
		// AttachableCardFilter then judges each card against the target slot.
		var groupCards = Player.Me.Inventory.OwnedCards.Where(c => c.AttachmentGroup == fleet.Cards.AttachmentGroup && c.Duration == durationType);

		var filter = new AttachableCardFilter(groupCards, fleet.Cards, targetSlotIndex);
		
		Setup(fleet, durationType, filter, onUpdate, onAssignClicked);
	}

	// FOR BOARD
	// ==============================
	public void Setup(Station station, CardDuration durationType, CardSlotIndex targetSlotIndex, Func<string> onUpdate = null, Action onAssignClicked = null) {
		_targetSlotIndex = targetSlotIndex;
		
		var groupCards = Player.Me.Inventory.OwnedCards.Where(c => c.AttachmentGroup == station.Cards.AttachmentGroup && c.Duration == durationType);

		var filter = new AttachableCardFilter(groupCards, station.Cards, targetSlotIndex);
		
		Setup(station, durationType, filter, onUpdate, onAssignClicked);
	}
	
	// FOR STATION
	// ==============================
	public void SetupModule(Station station, CardSlotIndex targetSlotIndex, Func<string> onUpdate = null, Action onAssignClicked = null) {
		_targetSlotIndex = targetSlotIndex;

		// Modules are ordered by ID and always use Infinite duration. The predicate asks the
		// station's card set whether each card fits the target slot.
		var ownedModules = Player.Me.Inventory.OwnedCards.Where(c => c.Type == CardType.Module).OrderBy(c => c.ID);

		Predicate<Card> func = card => {
			return station.Cards.IsValid(card, targetSlotIndex);
		};

		var filter = new GeneralCardFilter(ownedModules, func);
		
		Setup(station, CardDuration.Infinite, filter, onUpdate, onAssignClicked);
	}
	
	
	/// <summary>
	/// Sets up Dialog for buying cards from a npcstation
	/// </summary>
	public void SetupTraderCards(Station station, Func<string> onUpdate = null, Action onAssignClicked = null) {
		var traderCards = Player.Me.Inventory.OwnedCards.Where(c => c.Category == CardCategory.Reward).OrderBy(c => c.ID);
		// Every reward card counts as valid, so all listed cards are selectable.
		Predicate<Card> func = card => true;
		
		var filter = new GeneralCardFilter(traderCards, func);
		
		Setup(station, CardDuration.Infinite, filter, onUpdate, onAssignClicked);	
	}


	// FOR FLEET QUESTS
	// ==============================
    public void Setup(FleetEvent fleetEvent, CardDuration durationType, Func<string> onUpdate = null, Action onAssignClicked = null) {
		var ownedQuests = Player.Me.Inventory.OwnedCards.Where(c => c.Category == CardCategory.Quest).OrderBy(c => c.ID);

		Predicate<Card> func;
		
		// A completable event narrows the list to quests that complete it, and only those are
		// valid. Otherwise all quests are listed and all are selectable.
		if(fleetEvent.GetState() == GameEventState.Completable) {
			ownedQuests = ownedQuests.Where(fleetEvent.IsCompletableWith).OrderBy(c => c.ID);

			func = fleetEvent.IsCompletableWith;
		} else {
			func = card => true;
		}
		
		var filter = new GeneralCardFilter(ownedQuests, func);
		
		Setup(fleetEvent, durationType, filter, onUpdate, onAssignClicked);	
	}

	// FOR Construction Orders
	// ==============================
    public void Setup(ConstructionRequest construction, CardDuration durationType, Func<string> onUpdate = null, Action onAssignClicked = null) {
		var ownedBuilders = Player.Me.Inventory.OwnedCards.Where(c => c.Category == CardCategory.Builder).OrderBy(c => c.ID);
		var filter = new GeneralCardFilter(ownedBuilders, construction.IsRushableWith);
		
		Setup(construction, durationType, filter, onUpdate, onAssignClicked);
	}
	
	public void SetSelectedCardSlot(CardSelectionSlot slot) {
		SelectionInfoLabel.text = string.Empty;
		
		SelectedCardSlot = slot;
		// Passing null disables Assign.
		AssignButton.interactable = SelectedCardSlot != null;
	}
	
	private void DisplayCurrentPage() {
		// clear currently visible items
		ClearCurrentVisible();

		// With CardsPerPage 10 and _currentPage 2, this skips 20 and takes 10, which shows results
		// 21–30.
		var currentPageCards = _filteredCards.Skip(_currentPage * CardsPerPage).Take(CardsPerPage);

		PopulateCardSlots(currentPageCards);

		// With no results _totalPages is 0, and Max turns the display into "page 1/1" instead of
		// "1/0".
		SearchInfoLabel.text = $"{_resultsCount} results\npage {_currentPage + 1}/{Math.Max(_totalPages, 1)}";
		
		PreviousButton.interactable = _currentPage != 0;
		// With zero pages the right side is -1, so Next stays interactable on page 0. Next then
		// clamps back to 0 and returns without redrawing.
		NextButton.interactable     = _currentPage != _totalPages - 1;
	}
	
	private void PopulateCardSlots(IEnumerable<Card> cards) {
		foreach (var card in cards) {
			// Invalid cards are still shown but get no click selection.
			var valid = _filter.IsValid(card);
			
			// instantiate a card slot item
			var go = Instantiate(CardSlotPrefab);
			go.transform.SetParent(List, false);

			var slot = go.GetComponent<CardSelectionSlot>();
			slot.Setup(card, valid);

			if (valid) {
				slot.IsSelectable = true;
				slot.AssignSelectionOnClick(this);
			}
		}
	}
	
	private void ClearCurrentVisible() {
		// The selection is reset first because the slot it points at is about to be destroyed.
		SetSelectedCardSlot(null);
		
		foreach (Transform t in List) {
			Destroy(t.gameObject);
		}
	}

	// recalculate
	private void UpdateSearchResults() {
		_filteredCards = GetFilteredCards();
		
		// recalculate the amount of pages needed
		_resultsCount = _filteredCards.Count();
        int partialPage;
		// CardsPerPage must be positive, because zero throws DivideByZeroException here. Example:
		// 23 results at 10 per page give 2 full pages plus 1 partial page, for 3 in total. 20
		// results give exactly 2.
		int fullPages = _resultsCount / CardsPerPage;

		if(_resultsCount % CardsPerPage == 0) {
			partialPage = 0;
		} else {
			partialPage = 1;
		}

		int pageCount = fullPages + partialPage;
		
		_totalPages = pageCount;
		
		// Every new search or toggle change returns to the first page.
		_currentPage = 0;
		
		// display current page's results
		DisplayCurrentPage();
	}
	
	private IEnumerable<Card> GetFilteredCards() {
		var userString          = InputField.text;
		var fulfillRequirements = FulfilledRequirementsToggle.isOn;

		return _filter.Filter(userString, fulfillRequirements);
	}

	// hides everything
	private void Clear() {
		SelectionInfoLabel.text = string.Empty;
		
		ClearCurrentVisible();
	}

	public void OnUpdateInputField() {
		UpdateSearchResults();
	}
	
	public void Previous() {
		var newPage = _currentPage - 1;
		if(newPage < 0)
			newPage = 0;
		
		// check if same page
		if(_currentPage == newPage)
			return;

		_currentPage = newPage;
		
		DisplayCurrentPage();
	}
	
	public void Next() {
		var newPage = _currentPage + 1;
		// Example: with 3 pages on page 2, newPage 3 clamps to 2, matches the current page and
		// returns. When there are 0 pages, -1 is raised to 0 by the next check.
		if(newPage >= _totalPages)
			newPage = _totalPages - 1;
		if(newPage < 0)
			newPage = 0;
		
		// check if same page
		if(_currentPage == newPage)
			return;

		_currentPage = newPage;
		
		DisplayCurrentPage();
	}
	
	
	// fired when hitting assign button in select card dialog
	public void AssignCard() {
		var cardType = SelectedCardSlot.CardItem.Card.Type;

		// A card whose type does not match its target's branch is not assigned, yet
		// _onAssignClicked still runs below.
		if (_target is Fleet)
		{
			if (cardType == CardType.Ship)
			{
				FleetHandler.Instance.AssignCard((Fleet)_target, SelectedCardSlot.CardItem.Card, (int)_targetSlotIndex);
			}
		} else if (_target is Station)
		{
			if (cardType == CardType.Ship || cardType == CardType.Module)
			{
				StationHandler.AssignCard((Station)_target, SelectedCardSlot.CardItem.Card, (int)_targetSlotIndex);
			}
		} else if (_target is FleetEvent)
		{
			if (cardType == CardType.Quest)
			{
				GameEventHandler.Instance.AssignCard((FleetEvent)_target, SelectedCardSlot.CardItem.Card);
			}
		} else if (_target is ConstructionRequest) {
			// Builders are checked by Category rather than by Type, unlike the other branches.
			if (SelectedCardSlot.CardItem.Card.Category == CardCategory.Builder)
			{
				StationHandler.AssignBuilderToActiveConstruction((ConstructionRequest)_target, SelectedCardSlot.CardItem.Card);
			}
		}

		if (_onAssignClicked != null)
		{
			_onAssignClicked();
		}
	}

	public void FilterToggle(bool isOn) {
		// The isOn argument is ignored. UpdateSearchResults reads FulfilledRequirementsToggle
		// directly, and its page redraw clears the selection again.
		SelectedCardSlot = null;
		
		AssignButton.interactable = false;
		UpdateSearchResults();
	}
}
