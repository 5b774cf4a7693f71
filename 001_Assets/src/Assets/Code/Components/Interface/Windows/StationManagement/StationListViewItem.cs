/*
 * Shows one station as a row in the station list: resource amounts at or over capacity are drawn
 * in the negative style with a tooltip, and the row also shows construction and ship-production
 * countdowns and the station's permanent and timed card slots. Initialize must run first, because
 * it builds the cells that the label fields point to and stores the station that every other
 * method reads. After that, Update refreshes the row about once per second. The static
 * StationHandler card events trigger a rebuild of the card slots whenever a card on this row's
 * station is added or removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.UI_Resources.UI_Scripts;
using Assets.UI_Resources.UI_Scripts.Controls;
using DG.Tweening;
using Prosper;
using Prosper.Attributes.Cards;
using Prosper.ClientObjects.Requests;
using Prosper.Commons.Managers;
using Prosper.Entities;
using Prosper.Entities.Stations;
using Prosper.UI;
using DravaRix;
using Starborne.Client;
using Starborne.Client.Handlers;
using Starborne.Client.UI;
using Starborne.Commons.Attributes.Cards;
using Starborne.Shared.Commons.Attributes.Cards.Slots;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Code.Components.Interface.Windows.StationManagement
{
	public class StationListViewItem : Code.Components.Interface.Controls.ListView.ListViewItem
	{
		/// <summary>
		/// Prefix that ResTooltip puts, in the negative style, in front of the rate line when a
		/// resource has reached its cap.
		/// </summary>
		private const string _fullStorage = "Full storage\n";

		[Header("Station List View Item")]
		public RectTransform CellContainer;
		public GameObject ExtraContent;

		private Button _unfoldButton;

		private TextMeshProUGUI _nameLabel;
		private TextMeshProUGUI _influenceLabel;
		private TextMeshProUGUI _slotsLabel;
		private TextMeshProUGUI _buildingQueueLabel;
		private TextMeshProUGUI _shipQueueLabel;
		private TextMeshProUGUI _metalLabel;
		private TextMeshProUGUI _gasLabel;
		private TextMeshProUGUI _crystalLabel;
		private TextMeshProUGUI _laborLabel;

		[Header("Cards")]
		public GameObject CardPrefab;
		private RectTransform _cardContainer;

		/// <summary>
		/// Z-axis rotations that the unfold button tweens between; -90 degrees marks the expanded
		/// state.
		/// </summary>
		private readonly Vector3 _foldRotation = Vector3.zero;
		private readonly Vector3 _unfoldRotation = Vector3.forward * -90f;
		/// <summary>
		/// Holds only the mini cards in timed slots, so UpdateRow can advance their progress; it is
		/// cleared and refilled on each card rebuild.
		/// </summary>
		private List<Card_Mini> _durationCards;

		[Header("Controls")]
		public StationSettingsPanel SettingsPanel;

		private Station _station;
		/// <summary>
		/// Accumulates frame time so that UpdateRow runs about once per second instead of every
		/// frame.
		/// </summary>
		private float _timeSinceLastUpdate;
		private bool _extraContentIsToggled;

		public Station Station
		{ get { return _station; } }

		/// <summary>
		/// Empty override with no base call, so the base Start logic does not run for this row.
		/// </summary>
		public override void Start()
		{ }

		public override void OnEnable()
		{
			base.OnEnable();

			// Created here so that ClearCards can call Clear on it even before any card has been
			// built.
			if (_durationCards == null) _durationCards = new List<Card_Mini>();

			// Restores the handlers removed in OnDisable once the row has been initialized.
			if (_station == null) return;

			// Removing before adding keeps a handler from being registered twice if the row is
			// enabled again while it is still subscribed.
			StationHandler.StationCardAdded -= OnCardChanged;
			StationHandler.StationCardRemoved -= OnCardChanged;
			StationHandler.StationCardAdded += OnCardChanged;
			StationHandler.StationCardRemoved += OnCardChanged;

			// Rebuilds the cards, since cards may have changed while the row was disabled and its
			// handlers were detached.
			UpdateCardSlots();
		}

		public override void OnDisable()
		{
			base.OnDisable();

			if (_station == null) return;

			StationHandler.StationCardAdded -= OnCardChanged;
			StationHandler.StationCardRemoved -= OnCardChanged;
		}

		public override void Update()
		{
			_timeSinceLastUpdate += Time.deltaTime;
			// The check uses strictly greater than, so with 0.4 s frames the row refreshes on the
			// third frame (1.2 s), and the counter then resets to zero rather than carrying over
			// the leftover time.
			if (_timeSinceLastUpdate > 1f)
			{
				_timeSinceLastUpdate = 0f;
				UpdateRow();
			}
		}

		public void Initialize(ScriptableObjects.Style_ListView styleListView, Station station)
		{
			_station = station;

			// Subscribes on first setup; OnEnable skipped subscribing earlier because _station was
			// still null.
			StationHandler.StationCardAdded += OnCardChanged;
			StationHandler.StationCardRemoved += OnCardChanged;

			// This must come first, because it creates the cells and assigns the unfold button,
			// card container and labels that the following calls write to.
			SetupRowCells(styleListView);
			ExtraContentToggle(false);

			SetupRow();
			UpdateRow();

			UpdateCardSlots();

			SettingsPanel.Display(_station);
		}

		private void UpdateRow()
		{

			// The cap is wrapped in a DynamicResource so it can be compared per resource with
			// CurrentResources; a resource counts as full once its amount is at or above the cap.
			DynamicResource cap = new DynamicResource(_station.ResourceCap);

			bool metalsFull = _station.CurrentResources.Metals >= cap.Metals;
			string metalsTooltip = ResLabel(_station.CurrentResources.Metals, ResourceType.Metals, metalsFull);
			string metalsDesc = ResTooltip(_station.Production.Metals, ResourceType.Metals, metalsFull);

			// The first argument of AddTooltip is the visible label (icon plus amount) and the
			// second is the hover text (the full-storage warning plus the rate).
			_metalLabel.text = UI_Manager.AddTooltip(metalsTooltip, metalsDesc);

			bool gasFull = _station.CurrentResources.Gases >= cap.Gases;
			string gasTooltip = ResLabel(_station.CurrentResources.Gases, ResourceType.Gases, gasFull);
			string gasDesc = ResTooltip(_station.Production.Gases, ResourceType.Gases, gasFull);

			_gasLabel.text = UI_Manager.AddTooltip(gasTooltip, gasDesc);

			bool crystalFull = _station.CurrentResources.Crystals >= cap.Crystals;
			string crystalTooltip = ResLabel(_station.CurrentResources.Crystals, ResourceType.Crystals, crystalFull);
			string crystalDesc = ResTooltip(_station.Production.Crystals, ResourceType.Crystals, crystalFull);

			_crystalLabel.text = UI_Manager.AddTooltip(crystalTooltip, crystalDesc);

			// Deuterium is not compared with a cap; its label turns negative only when the station
			// is out of supply, and it is shown in the labor column.
			bool isOutOfSupply = _station.IsOutOfSupply;

			string deuteriumTooltip = ResLabel(_station.CurrentDeuterium, ResourceType.Deuterium, isOutOfSupply);
			string deuteriumDesc = (isOutOfSupply ? UI_Manager.Negative("Station is out of supply!\n") : string.Empty) +
				"Production: " + UI_Manager.ResIcon(ResourceType.Deuterium) + " " +
				Math.Floor(_station.CurrentResources.Deuterium) + "\n";

			_laborLabel.text = UI_Manager.AddTooltip(deuteriumTooltip, deuteriumDesc);

			ConstructionRequest currentConstruction = _station.BuildingHandler.CurrentConstruction;
			// A dash means nothing is queued; otherwise the remaining time is formatted as a time
			// string.
			_buildingQueueLabel.text = currentConstruction == null ? "-" : currentConstruction.TimeLeft.ToStringAsTime();
			_shipQueueLabel.text = _station.Garrison.CurrentUnitProduction == null ? "-" : _station.Garrison.CurrentUnitProduction.TimeLeft.ToStringAsTime();

			foreach (Card_Mini card in _durationCards)
				card.UpdateProgress();
		}

		/// <summary>
		/// Builds the cell text: a smaller resource icon followed by the amount, truncated toward
		/// zero and monospaced, so 1234.9 shows as 1234; when atCap is set, the whole text is
		/// wrapped in the negative style.
		/// </summary>
		private static string ResLabel(double value, ResourceType type, bool atCap)
		{
			string icon = "<size=-5>" + UI_Manager.ResIcon(type) + "</size>";
			string s0 = atCap ? "<style=\"negative\">" : string.Empty;
			string s1 = atCap ? "</style>" : string.Empty;
			string number = UI_Manager.Monospace(((int)value).ToString(), 2.5f);
			return $"{s0}{icon} {number}{s1}";
		}

		/// <summary>
		/// Builds the tooltip rate line with the value floored, so 12.7 gives "Rate: &lt;icon&gt;
		/// 12 P/H", preceded by the full-storage warning when atCap is set.
		/// </summary>
		private static string ResTooltip(double value, ResourceType type, bool atCap)
		{
			string icon = UI_Manager.ResIcon(type);
			string full = atCap ? UI_Manager.Negative(_fullStorage) : string.Empty;
			return $"{full}Rate: {icon} {Math.Floor(value)} P/H\n";
		}

		/// <summary>
		/// Writes the fields that Initialize sets once; UpdateRow never refreshes them afterwards.
		/// </summary>
		private void SetupRow()
		{
			_nameLabel.text = _station.Name;
			_influenceLabel.text = Math.Floor(_station.InfluenceYieldContribution).ToString();
			_slotsLabel.text = $"{_station.BuildingSlotsRemaining}/{_station.BuildingSlots}";
		}

		/// <summary>
		/// Creates one cell per column definition under CellContainer with that column's preferred
		/// width, then keeps a reference to the control that matters in each cell. The style must
		/// include every label column, because SetupRow and UpdateRow write to all the labels. A
		/// column code not listed in the switch throws.
		/// </summary>
		private void SetupRowCells(ScriptableObjects.Style_ListView styleListView)
		{
			foreach (ScriptableObjects.ColumnDefinition definition in styleListView.Definitions)
			{
				GameObject newCell = Instantiate(definition.RowCellPrefab);

				newCell.transform.SetParent(CellContainer, false);
				newCell.GetComponent<LayoutElement>().preferredWidth = definition.Width;

				switch (definition.ColumnCode)
				{
					case Code.Components.Interface.Controls.ListView.ColumnCode.Unfold:
						_unfoldButton = newCell.GetComponentInChildren<Button>();
						// The parameterless overload is the one registered, so each click flips
						// the expanded state.
						_unfoldButton.onClick.AddListener(ExtraContentToggle);
						break;

					case Code.Components.Interface.Controls.ListView.ColumnCode.Cards:
						_cardContainer = newCell.GetComponentInChildren<GridLayoutGroup>().transform as RectTransform;
						break;

					case Code.Components.Interface.Controls.ListView.ColumnCode.Name:
						_nameLabel = newCell.GetComponentInChildren<TextMeshProUGUI>();
						break;

					case Code.Components.Interface.Controls.ListView.ColumnCode.Influence:
						_influenceLabel = newCell.GetComponentInChildren<TextMeshProUGUI>();
						break;

					case Code.Components.Interface.Controls.ListView.ColumnCode.Slots:
						_slotsLabel = newCell.GetComponentInChildren<TextMeshProUGUI>();
						break;

					case Code.Components.Interface.Controls.ListView.ColumnCode.BuildingQueueETA:
						_buildingQueueLabel = newCell.GetComponentInChildren<TextMeshProUGUI>();
						break;

					case Code.Components.Interface.Controls.ListView.ColumnCode.ShipQueueETA:
						_shipQueueLabel = newCell.GetComponentInChildren<TextMeshProUGUI>();
						break;

					case Code.Components.Interface.Controls.ListView.ColumnCode.Metal:
						_metalLabel = newCell.GetComponentInChildren<TextMeshProUGUI>();
						break;

					case Code.Components.Interface.Controls.ListView.ColumnCode.Gas:
						_gasLabel = newCell.GetComponentInChildren<TextMeshProUGUI>();
						break;

					case Code.Components.Interface.Controls.ListView.ColumnCode.Crystal:
						_crystalLabel = newCell.GetComponentInChildren<TextMeshProUGUI>();
						break;

					case Code.Components.Interface.Controls.ListView.ColumnCode.Labor:
						_laborLabel = newCell.GetComponentInChildren<TextMeshProUGUI>();
						break;

					default:
						throw new ArgumentOutOfRangeException();
				}
			}
		}

		private void ClearCards()
		{
			// Unhooks each card's click handler before destroying it. Unity defers Destroy until
			// the end of the frame, so the children being enumerated stay in place during the
			// loop.
			foreach (Transform card in _cardContainer)
			{
				Card_Mini cardControl = card.GetComponent<Card_Mini>();

				cardControl.CardClicked -= OnCardClicked;

				Destroy(card.gameObject);
			}

			_durationCards.Clear();
		}

		private void UpdateCardSlots()
		{
			ClearCards();

			// Only permanent and timed slots get a card; other slot kinds in the configuration are
			// skipped.
			var presentSlots = _station.Cards.SlotConfiguration.Values.Where(slotConfig => slotConfig is PermanentSlot || slotConfig is TimedSlot);

			foreach (ICardSlot slotConfig in presentSlots)
			{
				// This may be null for an empty slot; the mini card is still created, so clicking
				// it can open the card selection.
				AttachedCard card = _station.Cards.GetCardInSlot(slotConfig.Index);

				GameObject newCard = Instantiate(CardPrefab);
				newCard.transform.SetParent(_cardContainer, false);
				Card_Mini cardControl = newCard.GetComponent<Card_Mini>();

				bool isTimed = slotConfig is TimedSlot;
				cardControl.Setup(card, slotConfig, false);
				cardControl.CardClicked += OnCardClicked;

				if (isTimed)
					_durationCards.Add(cardControl);
			}
		}

		/// <summary>
		/// Left click on an empty slot opens card selection for that slot, with a duration that
		/// matches the slot type; left click on a filled slot opens the card details. Right click
		/// on a filled slot asks for confirmation before removing the card. Middle click only logs
		/// when it is disabled. Each action first checks the matching prevent flag on UI_Manager.
		/// </summary>
		private void OnCardClicked(AttachedCard card, CardSlotIndex slotIndex, bool isTimed, PointerEventData.InputButton inputButton)
		{
			switch (inputButton)
			{
				case PointerEventData.InputButton.Left:
				{
					if (!UI_Manager.Instance.PreventCustomLeftClickInteractions)
					{
						if (card == null)
						{
							CardDuration duration = isTimed ? CardDuration.Timed : CardDuration.Permanent;
							UI_PanelManager.Instance.Show<SelectCardDialog>().Setup(_station, duration, slotIndex, null, null);
						}
						else
						{
							UI_PanelManager.Instance.Show<CardWindow>().Setup(card, _station.Cards);
						}
					} else
					{
						Debug.Log("Custom Left Click Interactions are Disabled from the UI_Manager");
					}

					break;
				}
				case PointerEventData.InputButton.Right:
				{
					if (card != null)
					{
						if (!UI_Manager.Instance.PreventCustomRightClickInteractions)
						{
							GenericDialog dialog = UI_PanelManager.Instance.Show<GenericDialog>();
							dialog.Setup("Removing this card from the station will destroy the card.\n\nAre you sure?.", "Yes", "No",
								() => OnRemoveCardClicked(card));
						} else
						{
							Debug.Log("Custom Right Click Interactions are Disabled from the UI_Manager");
						}
					}
					break;
				}
				case PointerEventData.InputButton.Middle:
				{
					if (UI_Manager.Instance.PreventCustomMiddleClickInteractions)
					{
						Debug.Log("Custom Middle Click Interactions are Disabled from the UI_Manager");
					}
					break;
				}
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		private void OnRemoveCardClicked(AttachedCard card)
		{
			StationHandler.Instance.RemoveCard(_station, card);
		}

		public void SelectStation()
		{
			// Moves the camera to the station and selects the board cell at the station's
			// position.
			RtsCameraControl.Instance.GoToStation(_station);
			CellSelector.SelectCell(Prosper.Board.Cell.At(_station.Position));
		}

		public void ExtraContentToggle() { ExtraContentToggle(!_extraContentIsToggled); }
		/// <summary>
		/// Sets the expanded state directly; Initialize passes false to start collapsed, and
		/// expanding also refreshes the settings panel through Setup.
		/// </summary>
		public void ExtraContentToggle(bool force)
		{
			_extraContentIsToggled = force;
			ExtraContent.SetActive(force);

			if (force)
			{
				SettingsPanel.Setup();
			}

			// Rotates the unfold button over 0.3 s so that it shows the current state.
			_unfoldButton.transform.DORotate(force ? _unfoldRotation : _foldRotation, 0.3f);
		}

		private void OnCardChanged(Station station, AttachedCard card)
		{
			// The card events are static and fire for every station, so only events for this row's
			// station trigger a rebuild.
			if (_station != station) return;
			UpdateCardSlots();
		}
	}
}
