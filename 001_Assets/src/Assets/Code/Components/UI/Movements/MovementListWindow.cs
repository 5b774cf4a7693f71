/*
 * Lists the current movements, apart from Return movements, as MovementListItem rows under
 * MovementContainer, with an optional Military, Exploration or Industry filter. Setup turns the
 * All toggle on and filters. Filter builds the source list, then starts FillUp, which at the end
 * of the frame clears the rows and recreates them ordered by time left. While the window is
 * enabled, cancel responses and movement added or removed events add or remove single rows.
 * Disabling the window unsubscribes and clears it. ToggleMovementPanel switches between the
 * container and the empty-state panel, depending on how many rows are tracked.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Components.Interface;
using ExitGames.Client.Photon;
using Prosper;
using Starborne.Client.Assets.Code.Components.Network;
using DravaRix;
using Starborne.ClientModel.Handlers;
using Starborne.Commons;
using Starborne.Commons.Entities;
using Starborne.Commons.Events;
using Starborne.Commons.Managers.Events;
using Starborne.Commons.Networking;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Components.UI.Movements
{
	/// <summary>
	/// Init sets the title through PanelHeader, so that component has to be present.
	/// </summary>
	[RequireComponent(typeof(PanelHeader))]
	public class MovementListWindow : ViewElementFade
	{
		#region Variables

		/// <summary>
		/// The list items, their filtered source list and the per-filter type table that Filter and
		/// the movement callbacks read.
		/// </summary>
		[Header("Movement List Window")]
		// GameObject for when there are no movements to display.
		public GameObject NoMovementPanel;
		public TextMeshProUGUI NoMovementText;
		public GameObject MovementContainer;
		// GameObject for available movements.
		public GameObject MovementItemPrefab;
		/// <summary>
		/// Setup switches this toggle on before filtering to All, so the UI matches the filter.
		/// </summary>
		public Toggle AllToggle;

		// All movements in a list.
		private readonly List<MovementListItem> _movementItems = new List<MovementListItem>();
		// The current filter.
		private MovementFilter _currentFilter;
		// The current set of movements.
		private List<MovementEvent> _filteredMovements;
		// The movement types shown for each filter.
		private readonly Dictionary<MovementFilter, MovementType[]> movementTypesPerFilter = new Dictionary<MovementFilter, MovementType[]>
		{
			{ MovementFilter.Military, new[] { MovementType.Deployment, MovementType.Assault, MovementType.Raid, MovementType.Sabotage, MovementType.Return } },
			{ MovementFilter.Exploration, new[] { MovementType.Recon, MovementType.Scan, MovementType.CompleteEvent, MovementType.CompleteStarMission } },
			{ MovementFilter.Industry, new[] { MovementType.BuildOutpost, MovementType.BuildStation, MovementType.UpgradeOutpost, MovementType.Freight, MovementType.Trade, MovementType.TradeCanceled, MovementType.ReturnWithCargo } },
		};
		#endregion

		#region Public Methods
		/// <summary>
		/// Also destroys the remaining row objects along with the window.
		/// </summary>
		public override void OnDestroy()
		{
			base.OnDestroy();
			Clear();
		}

		/// <summary>
		/// Each subscription here has a matching removal in OnDisable. Without the pair, callbacks
		/// would build up across enable cycles and run more than once.
		/// </summary>
		public override void OnEnable()
		{
			base.OnEnable();
			NetworkRelay.AddListener(Prosper.OperationCode.MovementCancel, OnMovementCancelled);
			MovementEventHandler.MovementsRemoved += OnMovementsDone;
			MovementEventHandler.MovementsAdded += OnNewMovements;
		}

		/// <summary>
		/// Clearing here means a reopened window is empty until Setup or Filter runs again.
		/// </summary>
		public override void OnDisable()
		{
			base.OnDisable();
			NetworkRelay.RemoveListener(Prosper.OperationCode.MovementCancel, OnMovementCancelled);
			MovementEventHandler.MovementsRemoved -= OnMovementsDone;
			MovementEventHandler.MovementsAdded -= OnNewMovements;
			Clear();
		}

		/// <summary>
		/// Initializes the panel.
		/// </summary>
		/// <param name="parent">The panel's parent view element.</param>
		public override void Init(AViewElement parent = null)
		{
			// Initialize the panel using UIPanel.
			base.Init(parent);
			// Set the panel header.
			this.PanelHeader.SetupHeader("Fleet Movements");
		}

		public void Setup()
		{
			AllToggle.isOn = true;
			Filter();
		}

		/// <summary>
		/// Return movements are dropped here and in both event callbacks, so they never appear, not
		/// even under All.
		/// </summary>
		public IEnumerable<MovementEvent> Movements => MovementEventManager.GetAllMovements().Where(m => m.Type != MovementType.Return);
		/// <summary>
		/// The values 0 to 3 are the integers passed to Filter, which casts them directly, so the
		/// order of the values matters.
		/// </summary>
		private enum MovementFilter : byte {
			All,
			Military,
			Exploration,
			Industry
		}

		/// <summary>
		/// An out-of-range value falls back to All. With four values, Filter(5) or Filter(-1) gives
		/// All, and Filter(2) gives Exploration.
		/// </summary>
		public void Filter(int filter = 0) {
			if (filter < 0 || filter >= EnumHelper.GetValueCount<MovementFilter>()) {
				_currentFilter = MovementFilter.All;
			} else {
				_currentFilter = (MovementFilter) filter;
			}

			if (_currentFilter == MovementFilter.All) {
				_filteredMovements = Movements.ToList();
			} else {
				// Masking with the complement of RepairFleet removes those bits from the type
				// before the lookup. A type that also carries RepairFleet therefore matches the
				// same entry as its base type. All has no table entry, which is why it is handled
				// separately.
				_filteredMovements = Movements.Where(x => movementTypesPerFilter[_currentFilter].Contains(~MovementType.RepairFleet & x.Type)).ToList();
			}
			// Every call starts its own coroutine, and each one clears before filling. The
			// coroutine reads the field only when it resumes, so the last Filter in a frame
			// decides the contents.
			StartCoroutine(FillUp());
		}

		private IEnumerator FillUp() {
			yield return new WaitForEndOfFrame();

			Clear();
			// Rows are ordered by ascending remaining ticks, so the movement that finishes soonest
			// comes first.
			foreach (var x in _filteredMovements.OrderBy(x => x.TimeLeft.Ticks)) {
				var item = CreateMovementItem(x);
				_movementItems.Add(item);
			}
			ToggleMovementPanel();
		}

		/* Callbacks*/
		public void OnMovementCancelled(OperationResponse response)
		{
			// A return code of zero counts as success. Only then is the row with the returned
			// MoveID destroyed and removed. The empty-state panel is switched only when no rows
			// are left.
			if (response.ReturnCode == 0) {
				int moveId = (int)response[(byte)ParameterCode.MoveID];
				MovementListItem item = _movementItems.FirstOrDefault(x => x.ID == moveId);
				if (item != null) {
					Destroy(item.gameObject);
					_movementItems.Remove(item);
				}
			}
			if (_movementItems.Count <= 0) {
				ToggleMovementPanel();
			}
		}

		private void ToggleMovementPanel()
		{
			if (_movementItems.Count > 0) {
				NoMovementPanel.SetActive(false);
				MovementContainer.gameObject.SetActive(true);
			} else {
				MovementContainer.gameObject.SetActive(false);
				NoMovementPanel.SetActive(true);
				// For example, the Military filter with no rows shows "No Military movement
				// detected".
				NoMovementText.text = "No " + (_currentFilter != MovementFilter.All ? _currentFilter.ToString() : string.Empty) + " movement detected";
			}
		}

		/// <summary>
		/// Destroys every child of the container, including children that are not tracked in the
		/// list. Unity destroys objects at the end of the frame, so they stay visible until then.
		/// </summary>
		public void Clear()
		{
			_movementItems.Clear();
			foreach (Transform toy in MovementContainer.transform) {
				UnityEngine.Object.Destroy(toy.gameObject);
			}
		}

		/// <summary>
		/// Removes the row of each finished movement that is still shown. Return movements are
		/// skipped because they never got a row.
		/// </summary>
		public void OnMovementsDone(MovementEvent[] movements)
		{
			foreach (MovementEvent movement in movements) {
				if (movement.Type == MovementType.Return) {
					continue;
				}
				MovementListItem item = _movementItems.FirstOrDefault(x => x.ID == movement.Id);
				if (item != null) {
					Destroy(item.gameObject);
					_movementItems.Remove(item);
				}
			}
			if (_movementItems.Count <= 0) {
				ToggleMovementPanel();
			}
		}

		/// <summary>
		/// New rows go to the end of the list and are not sorted by time left. Movements outside
		/// the current filter are skipped with the same masked lookup that Filter uses.
		/// </summary>
		public void OnNewMovements(MovementEvent[] movements)
		{
			foreach (MovementEvent movement in movements) {
				if (movement.Type == MovementType.Return) {
					continue;
				}
				// Only a movement that the current filter lists is added.
				if (_currentFilter != MovementFilter.All && !movementTypesPerFilter[_currentFilter].Contains(~MovementType.RepairFleet & movement.Type)) {
					continue;
				}
				MovementListItem item = CreateMovementItem(movement);
				_movementItems.Add(item);
			}
			ToggleMovementPanel();
		}
		#endregion
		#region Private Methods

		/// <summary>
		/// The row is named after the movement id. SetParent keeps the world transform by default,
		/// so the prefab's local scale, position and rotation are copied back afterwards. The
		/// prefab must carry a MovementListItem.
		/// </summary>
		private MovementListItem CreateMovementItem(MovementEvent movement) {
			GameObject listItem = Instantiate(MovementItemPrefab);
			listItem.name = movement.Id.ToString();
			listItem.transform.SetParent(MovementContainer.transform);
			listItem.transform.localScale = MovementItemPrefab.transform.localScale;
			listItem.transform.localPosition = MovementItemPrefab.transform.localPosition;
			listItem.transform.localRotation = MovementItemPrefab.transform.localRotation;
			var item = listItem.GetComponent<MovementListItem>();
			item.Display(movement);
			return item;
		}

		#endregion
	}
}
