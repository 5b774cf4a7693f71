/*
 * Keeps the client's copy of empires in step with the server and with changes to stations,
 * outposts and alliances. Listeners registered in OnInitialized take the full empire list,
 * additions, removals, influence gains, capital changes and operative counts from the server,
 * update the stored empires, and raise static events for other client code. The TriggerItemsAdded
 * and TriggerItemsRemoved overrides keep a second lookup, keyed by ruler id, in step with the main
 * store. Structure, building and card changes reported by StationHandler and OutpostHandler make
 * the affected empires recompute influence yield and operative values. OnCleared undoes every
 * subscription made in OnInitialized and empties the ruler lookup, so the two are used as a pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using Prosper;
using Prosper.Attributes.Cards;
using Prosper.Entities.Alliances;
using Prosper.Entities.Empires;
using Prosper.Entities.Outposts;
using Prosper.Entities.Stations;
using Prosper.GamePieces.Structures;
using Starborne.Client.Assets.Code.Components.Helpers;
using Starborne.Client.Assets.Code.Components.Network;
using Starborne.Commons.Networking;
using Starborne.Commons.Responses;
using Starborne.Commons.Responses.Empires;

namespace Starborne.Client.Handlers
{
	public class EmpireHandler : AClientHandler<Empire, int>, IEmpireHandler
	{
		#region Events

		public static event Action<Empire[]> EmpiresAdded;
		public static event Action<Empire[]> EmpiresRemoved;
		public static event Action<Empire> EmpireInfluenceChanged;
		public static event Action<Empire> EmpireCapitalChanged;
		public static event Action<Empire> EmpireOperativesChanged;

		#endregion

		#region Properties
		protected readonly StationHandler StationHandler;
		protected readonly OutpostHandler OutpostHandler;

		public static EmpireHandler Instance
		{
			get { return ClientServices.Get<EmpireHandler>(); }
		}

		#endregion

		#region Fields

		/// <summary>
		/// Second index over the same empires, keyed by RulerID, so each ruler maps to one empire.
		/// It is written only by TriggerItemsAdded and emptied by TriggerItemsRemoved and
		/// OnCleared.
		/// </summary>
		private readonly Dictionary<short, Empire> _empiresByRulers = new Dictionary<short, Empire>();

		#endregion

		#region Constructor

		public EmpireHandler(StationHandler stationHandler, OutpostHandler outpostHandler)
		{
			StationHandler = stationHandler;
			OutpostHandler = outpostHandler;

			_empiresByRulers = new Dictionary<short, Empire>();
		}

		#endregion

		#region Methods

		/// <summary>
		/// Indexer assignment means a repeated RulerID overwrites the stored empire instead of
		/// throwing, as Dictionary.Add would.
		/// </summary>
		private void AddOrUpdateByRuler(params Empire[] empires)
		{
			foreach (var empire in empires)
			{
				_empiresByRulers[empire.RulerID] = empire;
			}
		}

		/// <summary>
		/// Removal goes by the empire's RulerID alone, so it drops whatever empire is stored under
		/// that key. Absent keys are skipped.
		/// </summary>
		private void RemoveFromRuler(params Empire[] empires)
		{
			foreach (var empire in empires)
			{
				if (_empiresByRulers.ContainsKey(empire.RulerID))
				{
					_empiresByRulers.Remove(empire.RulerID);
				}
			}
		}

		#endregion

		#region Overrides

		protected override void OnInitialized()
		{
			// Registers the service instance with EmpireManager, which OnOperativeAmountUpdated
			// and OnStructuresAddedOrRemoved use for lookups by id.
			EmpireManager.AssignHandler(Instance);

			// AlliancesAdded is subscribed through the type name, while station and outpost events
			// go through the injected handler instances.
			AllianceHandler.AlliancesAdded += OnAlliancesAdded;

			OutpostHandler.OutpostsAdded += OnStructuresAddedOrRemoved;
			OutpostHandler.OutpostsRemoved += OnStructuresAddedOrRemoved;

			StationHandler.StationsAdded += OnStructuresAddedOrRemoved;
			StationHandler.StationsRemoved += OnStructuresAddedOrRemoved;
			StationHandler.StationBuildingsUpdated += OnStationBuildingChanged;
			StationHandler.StationCardAdded += OnStationCardChanged;
			StationHandler.StationCardRemoved += OnStationCardChanged;

			// One operation response and five server events; each must be removed again in
			// OnCleared.
			AddListener(OperationCode.AllEmpires, OnAllEmpiresReceived);
			AddListener(EventCode.EmpiresAdded, OnEmpiresAdded);
			AddListener(EventCode.EmpiresRemove, OnEmpireRemoved);
			AddListener(EventCode.InfluenceAdded, OnInfluenceAdded);
			AddListener<EmpireCapitalSetResponse>(OnCapitalChanged);
			AddListener(EventCode.OperativeValue, OnOperativeAmountUpdated);
		}

		protected override void OnCleared()
		{
			AllianceHandler.AlliancesAdded -= OnAlliancesAdded;

			OutpostHandler.OutpostsAdded -= OnStructuresAddedOrRemoved;
			OutpostHandler.OutpostsRemoved -= OnStructuresAddedOrRemoved;

			StationHandler.StationsAdded -= OnStructuresAddedOrRemoved;
			StationHandler.StationsRemoved -= OnStructuresAddedOrRemoved;
			StationHandler.StationBuildingsUpdated -= OnStationBuildingChanged;
			StationHandler.StationCardAdded -= OnStationCardChanged;
			StationHandler.StationCardRemoved -= OnStationCardChanged;

			RemoveListener(OperationCode.AllEmpires, OnAllEmpiresReceived);
			RemoveListener(EventCode.EmpiresAdded, OnEmpiresAdded);
			RemoveListener(EventCode.EmpiresRemove, OnEmpireRemoved);
			RemoveListener(EventCode.InfluenceAdded, OnInfluenceAdded);
			RemoveListener<EmpireCapitalSetResponse>(OnCapitalChanged);
			RemoveListener(EventCode.OperativeValue, OnOperativeAmountUpdated);

			_empiresByRulers.Clear();
		}

		#endregion

		public Empire Get(int empireId)
		{
			return GetById(empireId);
		}

		public Empire GetByOwner(Player player)
		{
			return GetByOwner(player.Id);
		}

		/// <summary>
		/// Returns null when the player rules no empire known to the ruler index.
		/// </summary>
		public Empire GetByOwner(short playerId)
		{
			if (_empiresByRulers.ContainsKey(playerId))
			{
				return _empiresByRulers[playerId];
			}

			return null;
		}

		#region Network Events

		private void OnAllEmpiresReceived(OperationResponse response)
		{
			DebugLogger.Log("Receiving Empires");
			// Clearing first makes the full list replace the current state instead of merging with
			// it.
			ClearAllEntries();

			// The as cast gives null when the parameter is missing or of another type, and
			// AddEmpires then throws.
			Empire[] empires = response.Parameters.Get(ParameterCode.Empires) as Empire[];
			AddEmpires(empires);
		}

		private void OnEmpiresAdded(EventData eventData)
		{
			var empires = eventData.Parameters.Get(ParameterCode.Empires) as Empire[];
			AddEmpires(empires);
		}

		private void AddEmpires(params Empire[] empires)
		{
			if (empires == null)
			{
				throw new ArgumentException("Can't add Empire(s); Empire array is null");
			}

			// Rejects the whole batch if any entry is null, so nothing from a bad batch is added.
			if (empires.Any(x => x == null))
			{
				throw new ArgumentException("Can't add Empire(s); Empire array contains a null entry");
			}

			Add(empires);
		}

		private void OnEmpireRemoved(EventData eventData)
		{
			// Unboxing cast; it throws if the parameter is not a boxed int.
			var empireId = (int) eventData.Parameters.Get(ParameterCode.EmpireId);

			Remove(empireId);
		}

		private void OnInfluenceAdded(EventData data)
		{
			var empireId = (int) data.Parameters.Get(ParameterCode.EmpireId);
			var influenceDouble = (double) data.Parameters.Get(ParameterCode.Current);

			var empire = GetById(empireId);

			if (empire == null)
			{
				throw new ArgumentException("Could not add starpoints; empire is null");
			}

			// A zero amount is treated as an error, while any other value, negative included, is
			// passed to AddXP as an increment.
			if (influenceDouble == 0)
			{
				throw new ArgumentException("Could not add starpoints; value is zero?");
			}

			empire.AddXP(influenceDouble);

			if (EmpireInfluenceChanged != null)
			{
				EmpireInfluenceChanged(empire);
			}
		}

		protected void OnCapitalChanged(EmpireCapitalSetResponse response)
		{
			var stationId = response.StationId;
			var station = StationManager.WithId(stationId);

			if (station == null)
			{
				throw new ArgumentException("Can't change Empire's capital Station; new capital station is null");
			}

			var empire = station.Empire;

			empire.SetCapital(station);
			// Stores the inverse of IsChangeAllowed. For example, a response with IsChangeAllowed
			// false marks the empire as having already changed its capital.
			empire.SetHasChangedCapital(!response.IsChangeAllowed);

			if (EmpireCapitalChanged != null)
			{
				EmpireCapitalChanged(empire);
			}
		}

		private void OnOperativeAmountUpdated(EventData data)
		{
			var empireId = (int) data.Parameters.Get(ParameterCode.EmpireId);
			var empire = EmpireManager.Get(empireId);

			if (empire == null)
			{
				throw new ArgumentException("Can't use Empire operative; Empire not found");
			}

			// Unlike influence, this value is the new operative count and is set, not added.
			double current = (double) data.Parameters.Get(ParameterCode.Variable);

			empire.SetOperatives(current);

			if (EmpireOperativesChanged != null)
			{
				EmpireOperativesChanged(empire);
			}
		}

		#endregion

		#region Other Handler's Events

		/// <summary>
		/// Static because it touches only the alliance data. Every member's player is expected to
		/// have an empire, since SetAlliance is called on each without a null check.
		/// </summary>
		private static void OnAlliancesAdded(Alliance[] alliances)
		{
			// Loop through all alliances and assign them to their Empires
			foreach (var alliance in alliances)
			{
				var empires = alliance.Members.Select(x => x.Player.Empire).ToList();
				empires.ForEach(x => x.SetAlliance(alliance));
			}
		}

		private void OnStructuresAddedOrRemoved(params IStructure[] structures)
		{
			// Distinct makes an empire owning several affected structures recalculate once. For
			// example, three stations of empire 7 give a single call.
			var empires = structures.Select(x => EmpireManager.Get(x.EmpireId)).Distinct().ToList();

			foreach (var empire in empires)
			{
				empire.RecalculateInfluenceYield();
			}
		}

		/// <summary>
		/// Recomputes influence yield and the operative limit but raises no event.
		/// </summary>
		private void OnStationBuildingChanged(Station station)
		{
			station.Empire.RecalculateInfluenceYield();

			UpdateMaxOperatives(station.Empire);
		}

		/// <summary>
		/// A card change refreshes the operative limit, then strength, then influence yield, and
		/// only then raises EmpireInfluenceChanged, so subscribers see all three updated.
		/// </summary>
		private void OnStationCardChanged(Station station, AttachedCard card)
		{
			var empire = station.Empire;

			UpdateMaxOperatives(empire);
			UpdateOperativeStrength(empire);

			empire.RecalculateInfluenceYield();

			if (EmpireInfluenceChanged != null)
			{
				EmpireInfluenceChanged(empire);
			}
		}

		/// <summary>
		/// Virtual, so subclasses can change how a card or building change updates an empire's
		/// operative values.
		/// </summary>
		protected virtual void UpdateMaxOperatives(Empire empire)
		{
			empire.UpdateMaxOperatives();
		}

		protected virtual void UpdateOperativeStrength(Empire empire)
		{
			empire.UpdateOperativeStrength();
		}

		#endregion

		/// <summary>
		/// The ruler index is updated before EmpiresAdded fires, so subscribers can already find
		/// the new empires with GetByOwner.
		/// </summary>
		protected override void TriggerItemsAdded(Empire[] items)
		{
			AddOrUpdateByRuler(items);

			if (EmpiresAdded != null)
			{
				EmpiresAdded(items);
			}
		}

		protected override void TriggerItemsRemoved(Empire[] items)
		{
			// Entries leave the ruler index before EmpiresRemoved fires, so GetByOwner no longer
			// returns them to subscribers.
			RemoveFromRuler(items);

			if (EmpiresRemoved != null)
			{
				EmpiresRemoved(items);
			}
		}
	}
}
