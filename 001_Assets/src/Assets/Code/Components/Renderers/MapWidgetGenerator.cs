/*
 * Places pooled map widgets (mission and event markers, probe, station and tooltip anchors,
 * strategic hex markers) on hexes around the camera's look-at point, and fills billboard groups
 * for resources, stations, capitals, empire highlights, strategic hexes, rankings and points of
 * interest. Update moves the tracked center once the camera has travelled far enough and enough
 * time has passed. UpdateMap then pools widgets on hexes leaving the radius and builds widgets for
 * hexes entering it, recording each hex's widgets in _cellObjects. Game handler events subscribed
 * in OnEnable mostly route to OnCellContentChanged, which rebuilds one hex inside the radius.
 * Hovering a hex swaps anchors for the hovered empire's capital, closest station and stations.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Components.Interface;
using Assets.Code.Components.Interface.ScriptableObjects;
using Assets.Code.Components.Object_Pools;
using Assets.Code.GameStateManagement;
using Assets.UI_Resources.UI_Scripts;
using ExitGames.Client.Photon;
using Prosper.Board;
using Prosper.Client.Handlers;
using Prosper.ClientModel;
using Prosper.ClientObjects.Rankings;
using Prosper.Commons.Entities;
using Prosper.Commons.Managers;
using Prosper.Entities.Alliances;
using Prosper.Entities.Empires;
using Prosper.Entities.Outposts;
using Prosper.Entities.Stations;
using Prosper.GameEvents;
using Prosper.GamePieces.Structures;
using Prosper.Handlers;
using DravaRix;
using Starborne.Client.Assets.Code.ClientModel.Handlers;
using Starborne.Client.Assets.Graphics.Scripts.BillboardGroups;
using Starborne.Client.Assets.UI_Resources.UI_Scripts;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Widgets;
using Starborne.Client.Handlers;
using Starborne.Commons.Board.Galaxy;
using Starborne.Commons.ClientObjects.Rankings;
using Starborne.Commons.Entities.Detection;
using Starborne.Commons.Entities.PointsOfInterest;
using Starborne.Commons.Events;
using Starborne.Commons.Networking;
using Starborne.Commons.Rankings;
using Starborne.ClientModel.Handlers;
using TMPro;
using UnityEngine;
using Prosper;

namespace Assets.Code.Components.Renderers
{
	public partial class MapWidgetGenerator : SingletonMonoBehaviour<MapWidgetGenerator>
	{

		/// <summary>
		/// Widgets currently shown per hex. A key that is present makes ProcessCellContent treat
		/// the hex as already built, so a hex must be removed before it can be rebuilt.
		/// </summary>
		private readonly Dictionary<HexIndex, List<AViewElement>> _cellObjects = new Dictionary<HexIndex, List<AViewElement>>();
		/// <summary>
		/// Hexes holding a star, belt or planet in systems whose center is within length 350,
		/// collected by InitResourcesTask and used for resource billboards.
		/// </summary>
		private readonly HashSet<HexIndex> _allResources = new HashSet<HexIndex>();
		/// <summary>
		/// Sector name labels created by CreateZoneObjects; they are destroyed and rebuilt on each
		/// call.
		/// </summary>
		private readonly List<GameObject> _zoneObjects = new List<GameObject>();
		/// <summary>
		/// Hexes where ProcessCellContentForStructures found a station owned by the local player;
		/// UpdateMap never pools widgets on these hexes when they leave the radius.
		/// </summary>
		private readonly HashSet<HexIndex> _stationHexIndices = new HashSet<HexIndex>();
		/// <summary>
		/// Latest points ranking in received order, so index 0 is the leader. It starts as an empty
		/// array, so Take(10) in RefreshPointsOfInterest works before any packet arrives.
		/// </summary>
		private EmpireRanking[] _pointsRankingsItems = new EmpireRanking[0];

		/// <summary>
		/// Sentinel far outside the board. As the old position it makes every hex around the new
		/// center count as entering; as the new position it makes UpdateMap only remove.
		/// </summary>
		private static readonly HexIndex _hiddenPos = new HexIndex( 9999, 9999 );

		/// <summary>
		/// Hex that the last UpdateMap call was centered on.
		/// </summary>
		private HexIndex _center;
		/// <summary>
		/// Seconds since the last map update. It grows every frame, even while the center is
		/// unchanged.
		/// </summary>
		private float _elapsedTimeSinceUpdateMap;
		/// <summary>
		/// Capital hex of the local player's empire, replaced in OnEmpireCapitalChanged.
		/// </summary>
		private HexIndex _capitalCellHex;
		/// <summary>
		/// Positions of all strategic hexes, built in OnEnable and checked before a strategic
		/// widget is inserted.
		/// </summary>
		private HashSet<HexIndex> _strategicHexIndices;

		/// <summary>
		/// Filter that ProcessCellContentForStructures applies by comparing the station owner with
		/// Player.Me.
		/// </summary>
		private enum PlayerOwnership { All, OnlyMine, AllButMine }

		[Separator( "Parameters" )]
		public int TravelDistanceBeforeUpdate;
		/// <summary>
		/// Minimum seconds between map rebuilds.
		/// </summary>
		public float TimeBeforeUpdate;
		/// <summary>
		/// These switches choose which kinds of content ProcessCellContent builds for each hex.
		/// </summary>
		public bool ProcessResources;
		public bool ProcessEvents;
		public bool ProcessProbes;
		public bool ProcessStructures;
		public bool ProcessStrategicHexes;
		[Space]
		public bool PlayerCapitalAtAllTimes;
		[Space]
		public bool DisplayHoveredEmpireCapital = true;
		public bool DisplayHoveredEmpireStations = true;
		public bool DisplayHoveredEmpireClosestStation = true;

		[Separator( "Containers" )]
		public Transform SectorNameContainer;

		[Separator( "Prefabs" )]
		public GameObject SectorNamePrefab;
		public MissionWidget StarMissionWidget;
		public MissionWidget MissionWidget;
		public MissionWidget EventWidget;
		public StrategicHexWidget StrategicHexWidget;
		public HexAnchor HexStationAnchor;
		public HexAnchor HexProbeAnchor;
		public HexTooltipAnchor HexTooltipAnchor;

		[Separator( "BillboardGroups" )]
		public BillboardGroup CellResourcesGroup;
		public BillboardGroup CellPlayerCapitalsGroup;
		public BillboardGroup CellPlayerStationsGroup;
		public BillboardGroup CellEmpireHighlightGroup;
		public BillboardGroup StrategicHexesGroup;
		public BillboardGroup RankingsInfluenceGroup;
		public BillboardGroup AllianceConnectivityGroup;
		public BillboardGroup PointOfInterestGroup;
		public Color PointOfInterestEmphasisColor;
		public Color PointOfInterestNeutralColor;
		[Space]
		public ColorSwatch StrategicHexNeutralColor;
		public ColorSwatch StrategicHexRivalColor;
		public ColorSwatch StrategicHexAlliedColor;
		[Space]
		public Gradient RankingGradientColor;
		public Color RankingChampionColor;
		public Color RankingChallengerColor;
		public Color RankingTopColor;

		public void OnEnable()
		{
			// The strategic hex set is built before any handler can call
			// ProcessCellContentForStrategicHexes, which reads it.
			PrepareStrategicHexes();

			EmpireHandler.EmpireCapitalChanged += OnEmpireCapitalChanged;

			GameEventHandler.GameEventAdded += OnGameEventChanged;
			GameEventHandler.GameEventUpdated += OnGameEventChanged;
			GameEventHandler.GameEventRemoved += OnGameEventChanged;

			GameStateManager.InitComplete += OnGameStateInitComplete;

			ClaimHandler.ClaimProviderChanged += OnStrategicHexesChanged;
			AllianceHandler.AlliancesAdded += OnStrategicHexesChanged;
			AllianceHandler.AllianceRelationChanged += OnStrategicHexesChanged;
			AllianceHandler.AllianceMemberJoined += OnStrategicHexesChanged;
			AllianceHandler.AllianceMemberLeft += OnStrategicHexesChanged;

			MovementEventHandler.MovementsAdded += OnMovementsChanged;
			MovementEventHandler.MovementsRemoved += OnMovementsChanged;

			FleetHandler.FleetsAdded += OnFleetsChanged;
			FleetHandler.FleetPositionChanged += OnUnitChanged;
			FleetHandler.FleetLeftPosition += OnCellContentChanged;
			FleetHandler.FleetSizeChanged += OnUnitChanged;
			FleetHandler.FleetsRemoved += OnFleetsChanged;

			PlayerHandler.PlayerUpdated += OnPlayerUpdated;

			OutpostHandler.Instance.OutpostsAdded += OnStructuresAddedOrRemoved;
			OutpostHandler.Instance.OutpostsRemoved += OnStructuresAddedOrRemoved;
			OutpostHandler.Instance.OutpostLevelChanged += OnStructureAddedOrRemoved;
			OutpostHandler.Instance.OutpostStateChanged += OnOutpostStateChanged;

			// Station add and remove events each drive two handlers: one rebuilds the hex widgets,
			// the other updates the station and capital billboard groups.
			StationHandler.StationsAdded += OnStructuresAddedOrRemoved;
			StationHandler.StationsRemoved += OnStructuresAddedOrRemoved;
			StationHandler.StationsAdded += OnStationsAdded;
			StationHandler.StationsRemoved += OnStationsRemoved;

			StationHandler.StationRenamed += OnStationUpdated;
			StationHandler.StationSupplyChanged += OnStationUpdated;
			StationHandler.StationLevelUpdated += OnStationUpdated;

			StationHandler.StationResourcesUpdated += OnStructuresAddedOrRemoved;

			ProbeHandler.ProbesAdded += OnProbesChanged;
			ProbeHandler.ProbesRemoved += OnProbesChanged;

			MoveOnBoardPointer.Instance.OnChangeSnappedHexEvent += OnHoverHex;
		}

		/// <summary>
		/// Each subscription made in OnEnable is removed here. If one were left in place,
		/// re-enabling the component would add it again and its handler would run twice.
		/// </summary>
		public void OnDisable()
		{
			EmpireHandler.EmpireCapitalChanged -= OnEmpireCapitalChanged;

			GameEventHandler.GameEventAdded -= OnGameEventChanged;
			GameEventHandler.GameEventUpdated -= OnGameEventChanged;
			GameEventHandler.GameEventRemoved -= OnGameEventChanged;

			GameStateManager.InitComplete -= OnGameStateInitComplete;

			ClaimHandler.ClaimProviderChanged -= OnStrategicHexesChanged;
			AllianceHandler.AlliancesAdded -= OnStrategicHexesChanged;
			AllianceHandler.AllianceRelationChanged -= OnStrategicHexesChanged;
			AllianceHandler.AllianceMemberJoined -= OnStrategicHexesChanged;
			AllianceHandler.AllianceMemberLeft -= OnStrategicHexesChanged;

			MovementEventHandler.MovementsAdded -= OnMovementsChanged;
			MovementEventHandler.MovementsRemoved -= OnMovementsChanged;

			FleetHandler.FleetsAdded -= OnFleetsChanged;
			FleetHandler.FleetPositionChanged -= OnUnitChanged;
			FleetHandler.FleetLeftPosition -= OnCellContentChanged;
			FleetHandler.FleetSizeChanged -= OnUnitChanged;
			FleetHandler.FleetsRemoved -= OnFleetsChanged;

			PlayerHandler.PlayerUpdated -= OnPlayerUpdated;

			OutpostHandler.Instance.OutpostsAdded -= OnStructuresAddedOrRemoved;
			OutpostHandler.Instance.OutpostsRemoved -= OnStructuresAddedOrRemoved;

			StationHandler.StationsAdded -= OnStructuresAddedOrRemoved;
			StationHandler.StationsRemoved -= OnStructuresAddedOrRemoved;
			StationHandler.StationsAdded -= OnStationsAdded;
			StationHandler.StationsRemoved -= OnStationsRemoved;

			StationHandler.StationRenamed -= OnStationUpdated;
			StationHandler.StationSupplyChanged -= OnStationUpdated;
			StationHandler.StationLevelUpdated -= OnStationUpdated;

			StationHandler.StationResourcesUpdated -= OnStructuresAddedOrRemoved;

			OutpostHandler.Instance.OutpostLevelChanged -= OnStructureAddedOrRemoved;
			OutpostHandler.Instance.OutpostStateChanged -= OnOutpostStateChanged;

			ProbeHandler.ProbesAdded -= OnProbesChanged;
			ProbeHandler.ProbesRemoved -= OnProbesChanged;

			MoveOnBoardPointer.Instance.OnChangeSnappedHexEvent -= OnHoverHex;
		}

		/// <summary>
		/// Resource collection runs as a coroutine and finishes frames later with the first map
		/// fill. Zone labels and strategic hex colors are set up immediately.
		/// </summary>
		private void OnGameStateInitComplete()
		{
			InitResources();
			CreateZoneObjects();
			SetupStrategicHexesGroup();
			SetupRankingsGroup();
		}

		/// <summary>
		/// Example: with TimeBeforeUpdate 0.5 and TravelDistanceBeforeUpdate 3, a 2-hex move after
		/// 1 second does nothing. Once the move reaches 3 hexes the map rebuilds and the timer
		/// resets.
		/// </summary>
		public void Update()
		{
			var center = RtsCamera.Instance.LookAt.ToHexIndex();
			_elapsedTimeSinceUpdateMap += Time.deltaTime;

			// The timer has already been incremented, so after a long idle period a large enough
			// move triggers a rebuild at once.
			if( _center == center ) return;

			// Uses Unity's object truth test, so a missing or destroyed camera control also skips
			// the update.
			if( !RtsCameraControl.Instance ) return;

			if( _elapsedTimeSinceUpdateMap < this.TimeBeforeUpdate ) return;

			if( _center.DistanceTo( center ) < this.TravelDistanceBeforeUpdate ) return;

			UpdateMap( _center, center );

			_center = center;
			_elapsedTimeSinceUpdateMap = 0;
		}

		/// <summary>
		/// Tracked widgets are destroyed here rather than returned to the pool. Only the lists are
		/// emptied while the keys are enumerated, so the dictionary itself is not modified during
		/// the loop.
		/// </summary>
		public override void OnDestroy()
		{
			base.OnDestroy();

			foreach( var position in _cellObjects.Keys )
			{
				var list = _cellObjects[position];
				foreach( var element in list ) Destroy( element.gameObject );
				list.Clear();
			}
		}

		private void PrepareStrategicHexes()
		{
			_strategicHexIndices = Starborne.Commons.Board.BoardManager.GetMap().GetStrategicHexes().Select( sh => sh.Position ).ToHashSet();
		}

		/// <summary>
		/// Old labels are destroyed first, so a repeated init completion does not leave duplicate
		/// labels.
		/// </summary>
		private void CreateZoneObjects()
		{
			foreach( var zoneObject in _zoneObjects ) Destroy( zoneObject.gameObject );
			_zoneObjects.Clear();

			foreach( var zone in Starborne.Commons.Board.BoardManager.GetZones() )
			{
				var go = Instantiate( SectorNamePrefab, SectorNameContainer, false );

				go.transform.position = zone.Center.ToVector3();
				// Each label sits at its zone center and is turned to face the world origin.
				go.transform.LookAt( Vector3.zero );
				go.GetComponentInChildren<TextMeshProUGUI>().text = zone.Name;

				_zoneObjects.Add( go );
			}
		}

		/// <summary>
		/// Only the container is toggled; the labels themselves are kept.
		/// </summary>
		public void ToggleZoneObjects( bool state )
		{
			SectorNameContainer.gameObject.SetActive( state );
		}

		private void InitResources()
		{
			StartCoroutine( InitResourcesTask() );
		}

		/// <summary>
		/// Spreads the scan over frames. The batch bound is checked against a queue that shrinks as
		/// it is dequeued: with 60 systems left the first frame handles 30, then 15, 8, 4, 2, 1;
		/// with 100 or more left it handles 50.
		/// </summary>
		private IEnumerator InitResourcesTask()
		{
			var systemQueue = new Queue<ASystem>( Starborne.Commons.Board.BoardManager.GetMap().Systems.Values );
			while( systemQueue.Count > 0 )
			{
				for( var i = 0; i < 50 && i < systemQueue.Count; i++ )
				{
					var system = systemQueue.Dequeue();

					// Uses the same length bound of 350 that UpdateMap applies to hexes.
					if( system.GetCenter().Length > 350 )
					{
						//Center is not in the material board
						continue;
					}

					foreach( var body in system.GetBodies() )
					{
						if( HasResources( body.ContentType.Type ) ) _allResources.Add( body.Position );
					}
				}

				// Waits one frame between batches.
				yield return null;
			}

			// The first fill uses the sentinel as the old position, so every hex within the radius
			// of _center is processed.
			UpdateMap( _hiddenPos, _center );
		}

		/// <summary>
		/// Only these three content types count as resources.
		/// </summary>
		private static bool HasResources( ContentType content )
		{
			return content == ContentType.Star || content == ContentType.Belt || content == ContentType.Planet;
		}

		/// <summary>
		/// Hexes outside the LOD radius are skipped; they are built later when UpdateMap brings
		/// them into range. Remove runs first because ProcessCellContent ignores hexes already
		/// present in _cellObjects.
		/// </summary>
		private void OnCellContentChanged( HexIndex cell )
		{
			if( _center.DistanceTo( cell ) <= LODManager.Instance.MaxRadius )
			{
				Remove( cell );
				ProcessCellContent( cell );
			}
		}

		private void ProcessCellContent( HexIndex cellPos )
		{
			// Each hex is built at most once until it is removed.
			if( _cellObjects.ContainsKey( cellPos ) )
			{
				return;
			}

			if( ProcessResources ) ProcessCellContentForResources( cellPos );
			if( ProcessEvents ) ProcessCellContentForEvents( cellPos );
			if( ProcessProbes ) ProcessCellContentForProbes( cellPos );
			if( ProcessStructures )
			{
				// Adds every station of the local player, not only capitals, because
				// showOnlyCapital is false.
				ProcessCellContentForStructures( cellPos, PlayerOwnership.OnlyMine, false );
				ProcessCellContentForOutposts( cellPos, PlayerOwnership.All );
			}

			if( ProcessStrategicHexes ) ProcessCellContentForStrategicHexes( cellPos );
		}

		private void ProcessCellContentForStrategicHexes( HexIndex cellPos )
		{
			if( !_strategicHexIndices.Contains( cellPos ) ) return;

			// The strategic widget is inserted only for hexes in the prepared strategic set.
			var widget = (StrategicHexWidget) Insert( StrategicHexWidget, cellPos );
			widget.Presenter.Setup( cellPos );
			widget.Show();
		}

		private void ProcessCellContentForResources( HexIndex cellPos )
		{
			// Adds a resource billboard with an empty data array.
			if( _allResources.Contains( cellPos ) ) CellResourcesGroup.Add( cellPos, new Vector4[0] );
		}

		/// <summary>
		/// Mission types map to display types, and any mission type not listed stays Undefined.
		/// Fleet events use EventWidget; other non-mission events use StarMissionWidget with
		/// StarEvent.
		/// </summary>
		private void ProcessCellContentForEvents( HexIndex cellPos )
		{
			var gameEvent = Cell.At( cellPos ).EventFor( Player.Me );
			if( gameEvent == null ) return;

			MissionWidget widget;
			var displayType = MissionWidget.DisplayTypes.Undefined;

			if( gameEvent is Mission )
			{
				var mission = gameEvent as Mission;
				widget = MissionWidget;
				switch( mission.MissionType )
				{
					case MissionType.Attack: displayType = MissionWidget.DisplayTypes.Offense; break;
					case MissionType.Defend: displayType = MissionWidget.DisplayTypes.Defense; break;
					case MissionType.EconomicAid: displayType = MissionWidget.DisplayTypes.Industrial; break;
					case MissionType.Resource: displayType = MissionWidget.DisplayTypes.Recon; break;
				}
			}
			else
			{
				widget = gameEvent is FleetEvent ? EventWidget : StarMissionWidget;
				displayType = gameEvent is FleetEvent ? MissionWidget.DisplayTypes.FleetEvent : MissionWidget.DisplayTypes.StarEvent;
			}

			var missionWidget = (MissionWidget) Insert( widget, cellPos );
			missionWidget.DisplayType = displayType;
			missionWidget.Presenter.Setup( cellPos );
			missionWidget.Show();
		}

		private void ProcessCellContentForProbes( HexIndex cellPos )
		{
			var cell = Cell.At( cellPos );
			if( cell.HasProbe )
			{
				var go = Insert( HexProbeAnchor, cellPos );
				go.GetComponent<HexProbeAnchor>().Setup( cell );
			}
		}

		/// <summary>
		/// Hex whose probe anchors last received a hover call.
		/// </summary>
		private HexIndex _currentProbe = HexIndex.Zero;
		/// <summary>
		/// Example: hovering hex A with a probe calls OnCellHover on A's anchors. Moving to hex B
		/// without a probe calls OnCellExit on A's anchors and sets _currentProbe to B, and nothing
		/// is hovered.
		/// </summary>
		private void UpdateCellContentForProbes( HexIndex cellPos )
		{
			var cell = Cell.At( cellPos );

			if( cellPos != this._currentProbe )
			{
				foreach( var anchor in Get<HexProbeAnchor>( this._currentProbe ) ) anchor.OnCellExit();
				this._currentProbe = cellPos;
			}

			if( cell.HasProbe )
			{
				this._currentProbe = cellPos;
				foreach( var anchor in Get<HexProbeAnchor>( cellPos ) ) anchor.OnCellHover();
			}
		}

		/// <summary>
		/// Does not consult _cellObjects, so each call that passes the filters inserts a new
		/// anchor; the hover methods remove the previous anchor before calling it. By default it
		/// shows capitals of any owner.
		/// </summary>
		private void ProcessCellContentForStructures( HexIndex cellPos, PlayerOwnership ownership = PlayerOwnership.All, bool showOnlyCapital = true )
		{
			var cell = Cell.At( cellPos );

			var station = cell.Station;
			if( station == null ) return;

			//Me
			if( station.Owner == Player.Me && !_stationHexIndices.Contains( cellPos )) _stationHexIndices.Add( cellPos );

			//Only my stations 
			if( ownership == PlayerOwnership.OnlyMine && station.Owner != Player.Me ) return;

			//Only hostile stations
			if( ownership == PlayerOwnership.AllButMine && station.Owner == Player.Me ) return;

			// The owner is read from the cell's station, while the capital flag and NPC type come
			// from the StationHandler lookup.
			var actualStation = StationHandler.Instance.At( cell.Position );
			if( showOnlyCapital && !actualStation.IsCapital ) return;

			var anchor = Insert( HexStationAnchor, cell.Position ).GetComponent<HexStationAnchor>();
			anchor.Setup( cell );

			// NPC stations with a tooltip also get a tooltip anchor on the same hex. The body text
			// is passed as a function, so it is localized only when the tooltip requests it.
			if( actualStation is NpcStation npcStation )
			{
				if( npcStation.HasTooltip() )
					AddHexTooltipAnchor( cellPos, npcStation.TooltipTitleKey.Loc(), () => npcStation.TooltipBodyKey.Loc() );
			}
		}

		/// <summary>
		/// The tooltip anchor is tracked in the hex's list, so Remove(cellPos) pools it along with
		/// the other widgets.
		/// </summary>
		private void AddHexTooltipAnchor( HexIndex cellPos, string headerText, Func<string> content )
		{
			var hexTooltipAnchor = Insert( HexTooltipAnchor, cellPos ).GetComponent<HexTooltipAnchor>();
			hexTooltipAnchor.Setup( headerText, content );
		}

		private void OnHoverHex( HexIndex cellPos )
		{
			if( DisplayHoveredEmpireCapital ) ShowHoveredEmpireCapital( cellPos );
			if( DisplayHoveredEmpireClosestStation ) ShowHoveredClosestStation( cellPos );
			if( DisplayHoveredEmpireStations ) ShowHoveredEmpireStations( cellPos );
			UpdateCellContentForProbes( cellPos );
		}

		/// <summary>
		/// HexIndex.Unknown while no hovered capital is shown.
		/// </summary>
		private HexIndex _currentHoverCapital = HexIndex.Unknown;
		/// <summary>
		/// Shows the capital of a human rival who owns the hovered hex. The anchor is swapped only
		/// when the capital changes, so moving across one empire's hexes keeps the existing anchor.
		/// Any other hovered hex hides it.
		/// </summary>
		private void ShowHoveredEmpireCapital( HexIndex cellPos )
		{
			//If there's a capital, show it
			var cell = Cell.At( cellPos );
			var cellOwner = cell.Owner;
			if( cellOwner != null && !cellOwner.IsNpc && cellOwner != Player.Me && cellOwner.Empire?.Capital != null )
			{
				if( cellOwner.Empire.Capital.Position != this._currentHoverCapital )
				{
					Remove<HexStationAnchor>( _currentHoverCapital );
					_currentHoverCapital = cellOwner.Empire.Capital.Position;
					ProcessCellContentForStructures( _currentHoverCapital, PlayerOwnership.AllButMine );
				}
			}

			//Else hide it
			else
			{
				Remove<HexStationAnchor>( _currentHoverCapital );
				_currentHoverCapital = HexIndex.Unknown;
			}
		}

		/// <summary>
		/// HexIndex.Unknown while no closest station is shown.
		/// </summary>
		private HexIndex _currentHoverClosestSation = HexIndex.Unknown;
		/// <summary>
		/// The outpost's own station is tried first. Otherwise it takes the nearest claim origin
		/// that belongs to the hex owner and holds a station; for example, with origins at
		/// distances 2 and 5, the one at distance 2 is chosen.
		/// </summary>
		private void ShowHoveredClosestStation( HexIndex cellPos )
		{
			//If there's a closest station, show it
			var cell = Cell.At( cellPos );
			var cellOwner = cell.Owner;
			if( cellOwner != null && cellOwner != Player.None && cellOwner != Player.Me )
			{
				//Outpost closest station
				Station closestStation = null;
				if( cell.HasOutpost )
					closestStation = cell.Outpost.Station;

				if( closestStation == null )
				{
					//Claim closest station
					var closestClaimsOrigins = ClaimHandler.Instance.ClaimsAt( cellPos )
						.Where( c => c.Owner == cellOwner && Cell.At( c.Origin ).HasStation )
						.OrderBy( s => s.Origin.DistanceTo( cellPos ) ).ToList();

					if( closestClaimsOrigins.Any() )
						closestStation = Cell.At( closestClaimsOrigins.First().Origin ).Station;
				}

				if( closestStation != null )
				{
					if( closestStation.Position != this._currentHoverClosestSation )
					{
						Remove<HexStationAnchor>( _currentHoverClosestSation );
						_currentHoverClosestSation = closestStation.Position;
						// Shows the station even if it is not a capital.
						ProcessCellContentForStructures( _currentHoverClosestSation, PlayerOwnership.All, false );
					}
				}
				else //Else hide it
				{
					Remove<HexStationAnchor>( _currentHoverClosestSation );
					_currentHoverClosestSation = HexIndex.Unknown;
				}
			}

			//Else hide it
			else
			{
				Remove<HexStationAnchor>( _currentHoverClosestSation );
				_currentHoverClosestSation = HexIndex.Unknown;
			}
		}


		/// <summary>
		/// Owner of the last hovered hex; null before the first hover.
		/// </summary>
		private Player _currentHoverPlayer;
		/// <summary>
		/// Returns early while the hover stays on the same owner. Otherwise it clears the previous
		/// owner's highlights, then shows either the local player's anchors or the new rival's
		/// highlights and anchors.
		/// </summary>
		private void ShowHoveredEmpireStations( HexIndex cellPos )
		{
			var cell = Cell.At( cellPos );
			var cellOwner = cell.Owner;
			if( this._currentHoverPlayer == cellOwner ) return;

			//Hide previous player stations
			if( _currentHoverPlayer != null && _currentHoverPlayer != Player.None )
			{
				// Despite its name, this is true when the previous owner is another human player,
				// whose anchors were added by this method and are now removed.
				var isMyPlayer = _currentHoverPlayer != Player.Me && !_currentHoverPlayer.IsNpc;
				foreach( var station in _currentHoverPlayer.Stations )
				{
					CellEmpireHighlightGroup.Remove( station.Position );
					if( isMyPlayer ) Remove<HexStationAnchor>( station.Position ); //Dont remove mine
				}
			}

			// Tells whether the local player's anchors are on screen now, judged from the previous
			// owner: they are shown unless a human rival was highlighted.
			var showMyStations = _currentHoverPlayer == null || _currentHoverPlayer == Player.None || _currentHoverPlayer == Player.Me || _currentHoverPlayer.IsNpc;
			this._currentHoverPlayer = cellOwner;

			//Empty or enemy player
			if( _currentHoverPlayer == Player.None || _currentHoverPlayer.IsNpc )
			{
				if( !showMyStations ) ShowMyStations(); //Re-add my stations because I stay highlighted
				return;
			}

			//Back to me
			if( _currentHoverPlayer == Player.Me )
			{
				if( !showMyStations ) ShowMyStations(); //Re-add my stations because I stay highlighted
				return;
			}

			// Moving from a neutral hex, an NPC or the local player to a rival hides the local
			// anchors. Moving from one rival to another finds them already hidden.
			if( showMyStations ) HideMyStations(); //Hide my stations because enemy is highlight now

			//Highlight enemy player
			var isNotMyPlayer = _currentHoverPlayer != Player.Me;

			foreach( var station in cellOwner.Stations )
			{
				// Capitals are highlighted at size 2 and other stations at size 3 in every
				// component.
				CellEmpireHighlightGroup.Add( station.Position, Vector4.one * ( station.IsCapital ? 2f : 3f ), Color.white );
				if( isNotMyPlayer ) ProcessCellContentForStructures( station.Position, PlayerOwnership.AllButMine, false ); //Dont add mine because highlight instead
			}
		}

		private void ShowMyStations()
		{
			foreach( var station in Player.Me.Stations ) ProcessCellContentForStructures( station.Position, PlayerOwnership.OnlyMine, false );
		}

		private void HideMyStations()
		{
			foreach( var station in Player.Me.Stations ) Remove<HexStationAnchor>( station.Position );
		}

		private void SetupStrategicHexesGroup()
		{
			var myAlliance = Player.Me.Alliance();

			foreach( var sh in Starborne.Commons.Board.BoardManager.GetMap().GetStrategicHexes() )
			{
				var color = GetColorFromHexIndex( myAlliance, sh.Position );
				StrategicHexesGroup.Add( sh.Position, Vector4.zero, color );
			}
		}

		/// <summary>
		/// The local player's own hex is always allied. Otherwise, with a non-null alliance and a
		/// claim owner in an alliance: the same alliance or an ally gives allied, war gives rival,
		/// and any other relation stays neutral. A null alliance gives neutral for every hex not
		/// owned by the local player.
		/// </summary>
		public Color GetColorFromHexIndex( Alliance alliance, HexIndex cellpos )
		{
			//Neutral
			var claimColor = this.StrategicHexNeutralColor.Color;

			//Mine
			if( Cell.At( cellpos ).Owner == Player.Me )
				claimColor = this.StrategicHexAlliedColor.Color;

			//Otherwise
			else if( alliance != null )
			{
				var ownerAlliance = ClaimManager.At( cellpos ).Owner().Alliance();
				if( ownerAlliance != null )
				{
					if( alliance == ownerAlliance )
						claimColor = this.StrategicHexAlliedColor.Color;
					else
					{
						var relation = alliance.GetRelationWith( ownerAlliance );
						switch( relation )
						{
							case AllianceRelationType.War:
								claimColor = this.StrategicHexRivalColor.Color;
								break;
							case AllianceRelationType.Ally:
								claimColor = this.StrategicHexAlliedColor.Color;
								break;
						}
					}
				}
			}

			return claimColor;
		}

		public void ToggleStrategicHexes( bool state )
		{
			StrategicHexesGroup.gameObject.SetActive( state );
		}

		public static void SetupRankingsGroup()
		{
		}

		/// <summary>
		/// Responses with a nonzero return code and non-points rankings are ignored. An empty
		/// ranking still replaces the stored array, which leaves the rankings points of interest
		/// empty.
		/// </summary>
		private void OnRankingsReceived( OperationResponse response )
		{
			if( response.ReturnCode != 0 ) return;

			var packet = response.Parameters.Get<RankingsPacket>( ParameterCode.Rankings );
			if( packet.RankingType != RankingType.Points ) return;

			_pointsRankingsItems = packet.Items.Cast<EmpireRanking>().ToArray();
			if( !_pointsRankingsItems.Any() ) return;

			var maxPoints = _pointsRankingsItems[0].Points;
			// The lowest score is clamped at 0, and a single entry uses 0. Example: max 1000 and
			// min 200 give a rank with 600 a size of 0.5; a lone positive entry gets size 1.
			var minPoints = Mathf.Max( 0, _pointsRankingsItems.Length != 1 ? _pointsRankingsItems.Last().Points : 0 );

			for( var i = 0; i < _pointsRankingsItems.Length; i++ )
			{
				var rank = _pointsRankingsItems[i];

				var size = Mathf.InverseLerp( minPoints, maxPoints, rank.Points );
				Color color;
				if( i == 0 ) color = this.RankingChampionColor;
				else if( i == 1 ) color = this.RankingChallengerColor;
				else if( i < 10 ) color = this.RankingTopColor;
				else color = this.RankingGradientColor.Evaluate( size );

				var hex = EmpireHandler.Instance.Get( rank.Id ).Capital.Position;
				RankingsInfluenceGroup.Add( hex, Vector4.one * size, color );
			}

			// Redraws the points of interest only when the rankings view is active.
			if( PointOfInterestHandler.Instance.PoiType == PointOfInterestType.Rankings ) RefreshPointsOfInterest();
		}

		public void AddPlayerStationsAndCapitalsToBillboardGroups( Station[] addedStations )
		{
			foreach( var station in addedStations )
			{
				if( station.IsCapital ) CellPlayerCapitalsGroup.Add( station.Position );
				else CellPlayerStationsGroup.Add( station.Position );
			}
		}

		/// <summary>
		/// Removal checks membership in the capital group rather than IsCapital, so a station that
		/// has lost capital status is still removed from the group it was added to.
		/// </summary>
		public void RemovePlayerStationsAndCapitalsFromBillboardGroups( Station[] removedStations )
		{
			foreach( var station in removedStations )
			{
				if( CellPlayerCapitalsGroup.BillboardObjects.ContainsKey( station.Position ) ) CellPlayerCapitalsGroup.Remove( station.Position );
				else CellPlayerStationsGroup.Remove( station.Position );
			}
		}

		/// <summary>
		/// Removes every station of the empire from both groups and then re-adds each by its
		/// current IsCapital, which moves the old and new capitals between the groups.
		/// </summary>
		public void RefreshEmpireStationsInBillboardGroups( Empire empire )
		{
			var stationsInAddOrder = StationHandler.Instance.GetRuledBy( empire.Id ).ToArray();

			foreach( var station in stationsInAddOrder )
			{
				CellPlayerStationsGroup.Remove( station.Position );
				CellPlayerCapitalsGroup.Remove( station.Position );
			}

			AddPlayerStationsAndCapitalsToBillboardGroups( stationsInAddOrder );
		}

		/// <summary>
		/// The group is cleared first, so a null type leaves it empty. Rankings show up to ten
		/// capitals at size 3, with the leader emphasized and empires that cannot be found skipped.
		/// Heritage, battle and war use focus 0, 1 and 2, and any other main type throws.
		/// </summary>
		public void RefreshPointsOfInterest()
		{
			PointOfInterestGroup.Reset();

			var poiType = PointOfInterestHandler.Instance.PoiType;
			if( poiType == null ) return;

			switch( poiType )
			{
				case PointOfInterestType.Rankings:

					var topTen = _pointsRankingsItems.Take( 10 ).ToArray();
					for( var i = 0; i < topTen.Length; i++ )
					{
						var ranking = topTen[i];

						var color = i == 0 ? PointOfInterestEmphasisColor : PointOfInterestNeutralColor;
						var empire = EmpireHandler.Instance.GetById( ranking.EmpireId );
						if( empire == null ) continue;

						PointOfInterestGroup.Add( empire.Capital.Position, Vector4.one * 3, color );
					}

					break;
				default:

					var mains = PointOfInterestHandler.Instance.GetPositions();
					foreach( var worldBattle in mains )
					{
						var main = PointOfInterestHandler.Instance.GetMainPoiAt( worldBattle, poiType.Value );
						if( main == null ) continue;

						int poiFocus;
						bool emphasize;
						switch( main.Type )
						{
							case PointOfInterestType.Heritage:
								poiFocus = 0;
								emphasize = true;
								break;
							case PointOfInterestType.Battle:
								poiFocus = 1;
								// Battles and wars are emphasized only when their battle rank is
								// 1.
								emphasize = PointOfInterestHandler.Instance.GetBattleRank( (NotableBattle) main ) == 1;
								break;
							case PointOfInterestType.War:
								poiFocus = 2;
								emphasize = PointOfInterestHandler.Instance.GetBattleRank( (NotableBattle) main ) == 1;
								break;

							default: throw new ArgumentOutOfRangeException();
						}

						var color = !emphasize ? PointOfInterestNeutralColor : PointOfInterestEmphasisColor;
						PointOfInterestGroup.Add( worldBattle, Vector4.one * poiFocus, color );
					}
					break;
			}
		}

		/// <summary>
		/// Hexes shared by both areas are left untouched. Example with radius 2 and a one-hex move:
		/// only the strip leaving the area is removed and only the strip entering it is built.
		/// Hexes with length beyond 350 are skipped in both loops.
		/// </summary>
		private void UpdateMap( HexIndex oldPos, HexIndex newPos )
		{
			//Remove
			var peakRadius = LODManager.Instance.MaxRadius;
			foreach( var position in oldPos.GetArea( peakRadius ) )
			{
				if( position.DistanceTo( newPos ) <= peakRadius || position.Length > 350 ) continue;
				// Because the local player's station hexes keep their widgets, ProcessCellContent
				// skips them when they come back into range.
				if( _stationHexIndices.Contains( position ) ) continue; //Stations keep widgets always
				Remove( position );
			}

			// With the sentinel as the new position, the call only removes.
			if( newPos == _hiddenPos ) return;

			//Add 
			foreach( var position in newPos.GetArea( peakRadius ) )
			{
				if( position.DistanceTo( oldPos ) <= peakRadius || position.Length > 350 ) continue;
				ProcessCellContent( position );
			}
		}

		/// <summary>
		/// Clears the resource billboard and returns every tracked widget on the hex to the pool.
		/// </summary>
		private void Remove( HexIndex cellPos )
		{
			CellResourcesGroup.Remove( cellPos );

			if( _cellObjects.ContainsKey( cellPos ) )
			{
				var list = _cellObjects[cellPos];
				foreach( var element in list )
				{
					ViewElementPool.Instance.Push( element );
				}

				_cellObjects[cellPos].Clear();
				_cellObjects.Remove( cellPos );
			}
		}

		/// <summary>
		/// Pools only widgets of type T, iterating over a copy so the list can be changed inside
		/// the loop. An emptied hex loses its key, so ProcessCellContent can rebuild it.
		/// </summary>
		public void Remove<T>( HexIndex cellPos ) where T : AViewElement
		{
			if( _cellObjects.ContainsKey( cellPos ) )
			{
				foreach( var element in _cellObjects[cellPos].Where( o => o is T ).ToList() )
				{
					ViewElementPool.Instance.Push( element );
					_cellObjects[cellPos].Remove( element );
				}

				if( !_cellObjects[cellPos].Any() )
					_cellObjects.Remove( cellPos );
			}
		}

		/// <summary>
		/// Takes a widget from the pool for the prefab, parents it to this object, places it at the
		/// hex's world position and records it for that hex.
		/// </summary>
		private AViewElement Insert( AViewElement prefab, HexIndex cellPos )
		{
			var element = ViewElementPool.Instance.Pull( prefab, false );
			element.transform.SetParent( transform );
			element.transform.position = cellPos.ToVector3();

			AddToPosition( cellPos, element );

			return element;
		}

		/// <summary>
		/// Returns the live tracked list, or a new empty list when the hex has no entry.
		/// </summary>
		private IEnumerable<AViewElement> Get( HexIndex cellPos )
		{
			if( _cellObjects.ContainsKey( cellPos ) )
			{
				return _cellObjects[cellPos];
			}
			return new List<AViewElement>();
		}

		private IEnumerable<T> Get<T>( HexIndex cellPos ) where T : AViewElement
		{
			return Get( cellPos ).Where( x => x is T ).Cast<T>();
		}

		private void AddToPosition( HexIndex pos, AViewElement go )
		{
			if( _cellObjects.ContainsKey( pos ) ) _cellObjects[pos].Add( go );
			else _cellObjects.Add( pos, new List<AViewElement> { go } );
		}

		/// <summary>
		/// For the local player's empire, the old capital hex is reprocessed as capital-only, so a
		/// station there that is no longer a capital gets no anchor. The new capital gets a
		/// local-player anchor.
		/// </summary>
		private void OnEmpireCapitalChanged( Empire empire )
		{
			RefreshEmpireStationsInBillboardGroups( empire );

			if( empire.Ruler == Player.Me )
			{
				var oldCellArea = _capitalCellHex;
				_capitalCellHex = empire.Capital.Cell.Position;
				ProcessCellContentForStructures( oldCellArea, PlayerOwnership.All );
				ProcessCellContentForStructures( _capitalCellHex, PlayerOwnership.OnlyMine );
			}
		}

		private void OnStationsAdded( IStructure[] stations )
		{
			// The structures are passed on through an as cast to Station[].
			AddPlayerStationsAndCapitalsToBillboardGroups( stations as Station[] );
		}

		private void OnStationsRemoved( IStructure[] stations )
		{
			RemovePlayerStationsAndCapitalsFromBillboardGroups( stations as Station[] );
		}

		private void OnProbesChanged( AProbe[] probes )
		{
			foreach( var probe in probes ) OnCellContentChanged( probe.Position );
		}

		private void OnGameEventChanged( GameEvent gameEvent )
		{
			OnCellContentChanged( gameEvent.Position );
		}

		private void OnOutpostStateChanged( Outpost outpost, OutpostState stateBefore )
		{
			OnStructureAddedOrRemoved( outpost );
		}

		private void OnStructureAddedOrRemoved( IStructure structure )
		{
			OnStructuresAddedOrRemoved( structure );
		}

		/// <summary>
		/// Takes params so single-structure events can route through the same per-hex rebuild.
		/// </summary>
		private void OnStructuresAddedOrRemoved( params IStructure[] structures )
		{
			structures.Select( x => x.Position ).ToList().ForEach( OnCellContentChanged );
		}

		/// <summary>
		/// Rebuilds each station hex of the updated player's empire; players without an empire are
		/// ignored.
		/// </summary>
		private void OnPlayerUpdated( Player player )
		{
			var empire = player.Empire;
			if( empire == null ) return;

			foreach( var station in empire.Stations ) OnCellContentChanged( station.Position );
		}

		/// <summary>
		/// Rebuilds the strategic colors only when a changed claim hex is strategic.
		/// </summary>
		private void OnStrategicHexesChanged( IEnumerable<HexIndex> changed )
		{
			var strategicHexes = Starborne.Commons.Board.BoardManager.GetMap().GetStrategicHexes().Select( x => x.Position );
			if( strategicHexes.Intersect( changed ).Any() ) SetupStrategicHexesGroup();
		}

		/// <summary>
		/// A relation change between any two alliances recolors every strategic hex.
		/// </summary>
		private void OnStrategicHexesChanged( Alliance alliance, Alliance otherAlliance )
		{
			SetupStrategicHexesGroup();
		}

		/// <summary>
		/// A member joining or leaving rebuilds the colors when the alliance is the local player's
		/// own, or one at war or allied with it.
		/// </summary>
		private void OnStrategicHexesChanged( Alliance alliance, Player player )
		{
			var me = Player.Me.Alliance();
			if( alliance == me ) SetupStrategicHexesGroup();
			else
			{
				var relation = alliance.GetRelationWith( me );
				if( relation == AllianceRelationType.War || relation == AllianceRelationType.Ally ) SetupStrategicHexesGroup();
			}
		}

		/// <summary>
		/// Rebuilds only when the added alliances include the local player's alliance.
		/// </summary>
		private void OnStrategicHexesChanged( Alliance[] alliances )
		{
			if( alliances.Contains( Player.Me.Alliance() ) ) SetupStrategicHexesGroup();
		}

		private void OnFleetsChanged( params Fleet[] fleets )
		{
			// Distinct positions make each hex rebuild once even when several fleets share it.
			var positions = fleets.Select( x => x.Position ).Distinct();
			foreach( var position in positions ) OnCellContentChanged( position );
		}

		private void OnUnitChanged( Fleet unit )
		{
			OnCellContentChanged( unit.Position );
		}

		private void OnMovementsChanged( Starborne.Commons.Events.MovementEvent[] movements )
		{
			// Both the start and end hexes of each movement are rebuilt, once each.
			var positions = movements.Select( x => x.From ).Concat( movements.Select( x => x.To ) ).Distinct();
			foreach( var position in positions ) OnCellContentChanged( position );
		}

		private void OnStationUpdated( Station station )
		{
			OnCellContentChanged( station.Position );
		}
	}
}
