/*
 * Drives the sector map of the map editor. While enabled, it takes clicks, right clicks and the
 * delete key from MapClickHandler, tracks one selected system, and builds right-click context
 * menus whose entries call private handlers that edit the current Map. Each editing handler
 * changes the map, repaints the affected hexes through MapViewer.RefreshArea, refreshes the
 * SectorMapViewer summary and calls MapHandler.MapChanged. Init must run before any input arrives,
 * since the handlers read _currentMap. Placing or moving a system disables this component, which
 * unsubscribes its input, and hands the system to TemplatePlacementController.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Components.Renderers.CellColor;
using Assets.Code.MapEditor.Templates;
using Assets.Code.MapEditor.Utilities;
using Assets.UI_Resources.UI_Scripts.Handlers;
using JetBrains.Annotations;
using Prosper;
using Prosper.Board;
using Starborne.Client.MapEditor;
using Starborne.Commons.Board;
using Starborne.Commons.Board.Galaxy;
using UnityEngine;

namespace Assets.Code.MapEditor
{
	// ReSharper disable once ClassNeverInstantiated.Global
	public class SectorMapController : MonoBehaviour
	{
		/// <summary>
		/// Set in Awake and cleared in OnDestroy, so it is null before Awake runs and after the
		/// object is destroyed.
		/// </summary>
		public static SectorMapController Instance;

		/// <summary>
		/// Set by Init; the handlers read it without a null check.
		/// </summary>
		private Map _currentMap;
		/// <summary>
		/// The system last chosen by a left click; null means nothing is selected. The handlers
		/// keep _selectionIndicator, _sectorViewer and the map highlight in step with it.
		/// </summary>
		private ASystem _selectedSystem;

		// Components
		private SectorMapViewer _sectorMapViewer;
		private SectorViewer _sectorViewer;
		private MapViewer _viewer;
		private SystemViewer _systemViewer;
		
		// Stuff
		private CellPainter _selectionPainter;
		
		// ReSharper disable once FieldCanBeMadeReadOnly.Local
		[SerializeField, UsedImplicitly] private GameObject _selectionIndicator;
		
		/// <summary>
		/// Built once by GetSystemTemplateContext and then reused for every later menu.
		/// </summary>
		private ContextObject _systemTemplateContext;

		// Monobehaviour 
		[UsedImplicitly]
		private void Awake()
		{
			// Each viewer is found once by type in the scene when this component wakes.
			_sectorMapViewer = FindObjectOfType<SectorMapViewer>();
			_sectorViewer = FindObjectOfType<SectorViewer>();
			_viewer = FindObjectOfType<MapViewer>();
			_systemViewer = FindObjectOfType<SystemViewer>();
			Instance = this;
		}

		[UsedImplicitly]
		private void OnDestroy()
		{
			Instance = null;
		}

		[UsedImplicitly]
		private void OnEnable()
		{
			// Paired with the removals in OnDisable, so setting enabled to false stops this
			// controller from reacting to map input.
			MapClickHandler.OnMapClick += OnMapClick;
			MapClickHandler.OnMapRightClick += OnMapRightClick;
			MapClickHandler.OnDeletePressed += OnDeletePressed;
		}

		[UsedImplicitly]
		private void OnDisable()
		{
			MapClickHandler.OnMapClick -= OnMapClick;
			MapClickHandler.OnMapRightClick -= OnMapRightClick;
			MapClickHandler.OnDeletePressed -= OnDeletePressed;
			// Hides the marker while input is off; _selectedSystem itself is kept.
			_selectionIndicator.gameObject.SetActive(false);	
		}

		// Public
		public void Init(Map map)
		{
			_currentMap = map;
			// Registers the map with BoardManager too, then clears the selection and hides the
			// sector panel.
			BoardManager.SetMap(map);
			_selectedSystem = null;
			_sectorViewer.gameObject.SetActive(false);
		}

		
		/// <summary>
		/// Builds the "Add System" menu tree from the template list. Templates are sorted into
		/// Starting, Low Yield and High Yield (both split by star type), Phenomenon, and Npc
		/// systems. A template can land in two places: a Neutral template with an NpcLocation body
		/// goes under Low Yield and also under Npc systems &gt; Low yield. Each entry boxes
		/// PlaceTemplate with its template.
		/// </summary>
		private ContextObject GetSystemTemplateContext()
		{
			if (_systemTemplateContext == null)
			{
				_systemTemplateContext = new ContextObject {Name = "Add System"};
				
				// Cast throws if a non-null template is not a SolarSystemTemplate; null entries
				// pass the cast and are skipped in the loop.
				var templates = SystemTemplateManager.GetTemplates().Cast<SolarSystemTemplate>().ToList();

				ContextObject lowStarting = new ContextObject { Name = "Starting" };
				ContextObject lowNeutral = new ContextObject { Name = "Low Yield" };
				ContextObject lowDwarf = new ContextObject { Name = "Dwarf stars" };
				ContextObject lowRegular = new ContextObject { Name = "Regular stars" };
				ContextObject lowGiant = new ContextObject { Name = "Giant stars" };
				ContextObject lowNone = new ContextObject { Name = "No star" };

				ContextObject highNeutral = new ContextObject { Name = "High Yield" };
				ContextObject highDwarf = new ContextObject { Name = "Dwarf stars" };
				ContextObject highRegular = new ContextObject { Name = "Regular stars" };
				ContextObject highGiant = new ContextObject { Name = "Giant stars" };
				ContextObject highNone = new ContextObject { Name = "No star" };
				ContextObject phenomenon = new ContextObject { Name = "Phenomenon" };
				
				ContextObject npcStarting = new ContextObject { Name = "Npc systems" };
				ContextObject npcLowNeutral = new ContextObject { Name = "Low yield" };
				ContextObject npcHighNeutral = new ContextObject { Name = "High yield" };
				ContextObject npcPhenomenon = new ContextObject { Name = "Phenomenon" };

				foreach (var template in templates)
				{
					if (template == null)
						continue;

					if (template.Type == SystemType.Starting) lowStarting.Add(template.Name, ActionBoxer.Box(new Action<SolarSystemTemplate>(PlaceTemplate), template));

					if (template.Type == SystemType.Neutral)
					{
						// A star type other than Dwarf, Regular or Giant falls into the "No star"
						// submenu.
						switch (template.Star.ContentType.StarType)
						{
							case ContentStarType.Dwarf:
								lowDwarf.Add(template.Name, ActionBoxer.Box(new Action<SolarSystemTemplate>(PlaceTemplate), template));
								break;
							case ContentStarType.Regular:
								lowRegular.Add(template.Name, ActionBoxer.Box(new Action<SolarSystemTemplate>(PlaceTemplate), template));
								break;
							case ContentStarType.Giant:
								lowGiant.Add(template.Name, ActionBoxer.Box(new Action<SolarSystemTemplate>(PlaceTemplate), template));
								break;
							default:
								lowNone.Add(template.Name, ActionBoxer.Box(new Action<SolarSystemTemplate>(PlaceTemplate), template));
								break;
						}
					}

					if (template.Type == SystemType.Highyield)
					{
						switch (template.Star.ContentType.StarType)
						{
							case ContentStarType.Dwarf:
								highDwarf.Add(template.Name, ActionBoxer.Box(new Action<SolarSystemTemplate>(PlaceTemplate), template));
								break;
							case ContentStarType.Regular:
								highRegular.Add(template.Name, ActionBoxer.Box(new Action<SolarSystemTemplate>(PlaceTemplate), template));
								break;
							case ContentStarType.Giant:
								highGiant.Add(template.Name, ActionBoxer.Box(new Action<SolarSystemTemplate>(PlaceTemplate), template));
								break;
							default:
								highNone.Add(template.Name, ActionBoxer.Box(new Action<SolarSystemTemplate>(PlaceTemplate), template));
								break;
						}
					}

					if (template.Type == SystemType.Singularity) phenomenon.Add(template.Name, ActionBoxer.Box(new Action<SolarSystemTemplate>(PlaceTemplate), template));
					// Starting systems never go into the NPC submenus, even when they hold NPC
					// locations.
					if (template.Type != SystemType.Starting && template.GetBodies().Any(b => b is NpcLocation))
					{
						if (template.Type == SystemType.Neutral) npcLowNeutral.Add(template.Name, ActionBoxer.Box(new Action<SolarSystemTemplate>(PlaceTemplate), template));
						if (template.Type == SystemType.Highyield) npcHighNeutral.Add(template.Name, ActionBoxer.Box(new Action<SolarSystemTemplate>(PlaceTemplate), template));
						if (template.Type == SystemType.Singularity) npcPhenomenon.Add(template.Name, ActionBoxer.Box(new Action<SolarSystemTemplate>(PlaceTemplate), template));
					}
				}
				
				// Star-type submenus are attached only after the loop, and only if they received
				// entries. A parent such as lowNeutral then counts these submenus as its actions,
				// so it is attached further down only when one of them was.
				if (lowDwarf.Actions.Any()) lowNeutral.Add(lowDwarf);
				if (lowRegular.Actions.Any()) lowNeutral.Add(lowRegular);
				if (lowGiant.Actions.Any()) lowNeutral.Add(lowGiant);
				if (lowNone.Actions.Any()) lowNeutral.Add(lowNone);

				if (highDwarf.Actions.Any()) highNeutral.Add(highDwarf);
				if (highRegular.Actions.Any()) highNeutral.Add(highRegular);
				if (highGiant.Actions.Any()) highNeutral.Add(highGiant);
				if (highNone.Actions.Any()) highNeutral.Add(highNone);

				if (lowStarting.Actions.Any()) _systemTemplateContext.Add(lowStarting);
				if (lowNeutral.Actions.Any()) _systemTemplateContext.Add(lowNeutral);
				if (highNeutral.Actions.Any()) _systemTemplateContext.Add(highNeutral);
				if (phenomenon.Actions.Any()) _systemTemplateContext.Add(phenomenon);

				if (npcLowNeutral.Actions.Any()) npcStarting.Add(npcLowNeutral);
				if (npcHighNeutral.Actions.Any()) npcStarting.Add(npcHighNeutral);
				if (npcPhenomenon.Actions.Any()) npcStarting.Add(npcPhenomenon);

				if (npcStarting.Actions.Any()) _systemTemplateContext.Add(npcStarting);
			}
			
			return _systemTemplateContext;
		}

		/// <summary>
		/// Fills the right-click menu for the target hex. A hex holding a system gets Move, sector,
		/// zone and removal entries; an empty hex gets the Add System tree. When a system is
		/// already selected, further entries link the clicked hex or system to the selected
		/// system's sector and zone. Grouped submenus are appended at the end only when they are
		/// not empty.
		/// </summary>
		public void UpdateContext(HexIndex target, ContextObject context)
		{
			var system = _currentMap.GetSystem(target);

			var zonesContext = new ContextObject { Name = "Zones" };
			var sectorsContext = new ContextObject { Name = "Sectors" };
			var removeContext = new ContextObject { Name = "Remove" };

			// Added before any submenu, so Move is the first entry.
			if (system != null) context.Add("Move", new Action<ASystem>(MoveSystem), system);

			if (_selectedSystem != null)
			{
				var sector = _currentMap.GetSector(_selectedSystem.SectorId);
				if (sector != null)
				{
					var zone = _currentMap.GetZone(sector.ZoneId);
					if (zone != null)
					{
						zonesContext.Add("Set Zone Center", new Action<StartingZone, HexIndex>(OnSetZoneCenter), zone, target);
					}

					// Example: with a system in sector 3 selected, right-clicking a system in
					// sector 5 offers "Add to sector", which moves the clicked system into sector
					// 3.
					if (system != null && system.ID != _selectedSystem.ID && _selectedSystem.SectorId != system.SectorId)
					{
						sectorsContext.Add("Add to sector", new Action<ASystem, int>(OnSwitchSector), system, _selectedSystem.SectorId);
					}
				}

				// Merging needs two different sectors that both exist (-1 means no sector). The
				// selected system's sector is passed first.
				if (system != null && system.SectorId != _selectedSystem.SectorId && system.SectorId > -1 && _selectedSystem.SectorId > -1)
				{
					sectorsContext.Add("Merge Sectors", new Action<int, int>(OnMergeSectors), _selectedSystem.SectorId, system.SectorId);
				}
			}

			if (system != null)
			{
				var sector = _currentMap.GetSector(system.SectorId);
				if (sector != null)
				{
					var addToZoneContext = new ContextObject { Name = "Add sector to zone" };
					foreach (var zone in _currentMap.Zones)
					{
						// The zone that already holds the sector is listed disabled and marked as
						// current.
						if (zone.ID == sector.ZoneId) addToZoneContext.AddDisabled($"{zone.Name} (current)");
						else addToZoneContext.Add(zone.Name, new Action<int, int>(OnAddSectorToZone), sector.ID, zone.ID);
					}

					// Gives the submenu a disabled note when no entries were added to it.
					if (addToZoneContext.Actions.Count == 0) addToZoneContext.AddDisabled("No zones present");

					zonesContext.Add(addToZoneContext);
					// A sector id of -1 means no sector, so OnSwitchSector detaches the system.
					sectorsContext.Add("Remove from sector", new Action<ASystem, int>(OnSwitchSector), system, -1);
				}
				else sectorsContext.Add("Create new sector", new Action<int>(OnCreateSector), system.ID);

				removeContext.Add("Remove system", new Action<int>(OnRemoveSystem), system.ID);
				if (system.SectorId != -1)
				{
					// The bool tells RemoveSector whether the sector's systems are removed along
					// with it.
					removeContext.Add("Remove sector", new Action<int, bool>(OnRemoveSector), system.SectorId, false);
					removeContext.Add("Remove sector & systems", new Action<int, bool>(OnRemoveSector), system.SectorId, true);
				}
			}
			else
			{
				context.Add(GetSystemTemplateContext());
			}

			if (sectorsContext.Actions.Count > 0) context.Add(sectorsContext);
			if (zonesContext.Actions.Count > 0) context.Add(zonesContext);
			if (removeContext.Actions.Count > 0) context.Add(removeContext);
		}

		/// <summary>
		/// Generates a new system from the template. Disabling this component unsubscribes its map
		/// input before TemplatePlacementController takes over.
		/// </summary>
		private void PlaceTemplate(ASystemTemplate template)
		{
			var system = template.Generate();
			enabled = false;
			TemplatePlacementController.Instance.Initialize(system, _currentMap);
		}
		
		/// <summary>
		/// Takes the system off the map and repaints its old hexes, then gives the same object to
		/// the placement controller.
		/// </summary>
		private void MoveSystem(ASystem system)
		{
			_currentMap.RemoveSystem(system.ID);
			var hexes = system.GetArea().ToList();
			_viewer.RefreshArea(hexes);
			enabled = false;
			TemplatePlacementController.Instance.Initialize(system, _currentMap);
		}

		private void OnSwitchSector(ASystem system, int sectorId)
		{
			// The area is read before SectorId changes, and those hexes are repainted in the new
			// sector's look.
			var hexes = system.GetArea().ToList();
			system.SectorId = sectorId;
			_viewer.RefreshArea(hexes);
			RefreshDisplays();
			MapHandler.MapChanged();
		}
		
		private void OnMergeSectors(int a, int b)
		{
			// Both sectors' hexes are collected before MergeSectors, so the repaint covers every
			// hex of either sector.
			var hexes = _currentMap.GetSectorArea(a).ToList();
			hexes.AddRange(_currentMap.GetSectorArea(b));

			_currentMap.MergeSectors(a, b);
			_viewer.RefreshArea(hexes);
			RefreshDisplays();
			MapHandler.MapChanged();
		}
		
		private void OnRemoveSystem(int systemId)
		{
			// The area is read while the system is still on the map; removal comes after.
			var area = _currentMap.GetSystem(systemId).GetArea().ToList();
			_currentMap.RemoveSystem(systemId);
			if (_selectedSystem != null && _selectedSystem.ID == systemId)
			{
				_selectedSystem = null;
				_selectionIndicator.SetActive(false);
				_sectorViewer.gameObject.SetActive(false);
				// _selectedSystem is null at this point, so this clears the highlight.
				_viewer.Highlight(_selectedSystem);
			}
			_viewer.RefreshArea(area);
			MapHandler.MapChanged();
			RefreshDisplays();
		}

		private void OnRemoveSector(int sectorId, bool removeSystems)
		{
			var area = _currentMap.GetSectorArea(sectorId).ToList();
			_currentMap.RemoveSector(sectorId, removeSystems);
			// Removing the sector may have taken the selected system with it. The selection is
			// cleared only if that system no longer exists on the map.
			if (_selectedSystem != null && _currentMap.GetSystem(_selectedSystem.ID) == null)
			{
				_selectedSystem = null;
				_selectionIndicator.SetActive(false);
				_sectorViewer.gameObject.SetActive(false);
				_viewer.Highlight(_selectedSystem);
			}
			_viewer.RefreshArea(area);
			RefreshDisplays();
			MapHandler.MapChanged();
			// Zone membership may have changed, so the sector editor rebuilds its zone list.
			SectorEditor.Instance.RefreshZones();
		}
		
		private void OnCreateSector(int systemId)
		{
			var system = _currentMap.GetSystem(systemId);
			_currentMap.MakeSector(system);
			_viewer.RefreshArea(system.GetArea());
			RefreshDisplays();
			MapHandler.MapChanged();
		}

		private void OnAddSectorToZone(int sectorId, int zoneId)
		{
			var sector = _currentMap.GetSector(sectorId);
			if (sector == null) return;
			var zone = _currentMap.Zones.FirstOrDefault(z => z.ID == zoneId);
			if (zone == null) return;
			// The sector is taken out of its previous zone, if it had one, before it joins the new
			// zone.
			var old = _currentMap.Zones.FirstOrDefault(z => z.ID == sector.ZoneId);
			if (old != null) old.RemoveSector(sectorId);
			zone.AddSector(sector);
			_viewer.RefreshArea(_currentMap.GetSectorArea(sectorId).ToList());
			MapHandler.MapChanged();
			SectorEditor.Instance.RefreshZones();
		}

		private void OnSetZoneCenter(StartingZone zone, HexIndex center)
		{
			zone.Center = center;
			// Only the new center hex is repainted.
			_viewer.RefreshArea(new []{zone.Center});
			MapHandler.MapChanged();
		}

		private void RefreshDisplays()
		{
			_sectorMapViewer.Display(_currentMap);
		}

		// Interactions
		public void SelectSector(StartingSector sector)
		{
			// Selecting a sector drops the system selection and shows that sector in the sector
			// panel. The system viewer and the map highlight are left unchanged.
			_selectedSystem = null;
			_selectionIndicator.SetActive(false);
			_sectorViewer.gameObject.SetActive(true);
			_sectorViewer.Display(sector);
		}

		public bool AddSystem(ASystem system)
		{
			// Returns false without touching the map when the system does not fit against the
			// map's SystemCache.
			if (!system.FitsOnMap(_currentMap.SystemCache)) return false;
			
			var hexes = system.GetArea().ToList();

			_currentMap.AddSystem(system);
			// The map is initialized again after the system is added and before its hexes are
			// repainted.
			_currentMap.Initialize();
			_viewer.RefreshArea(hexes);
			
			RefreshDisplays();

			MapHandler.MapChanged();
			return true;
		}

		private void OnMapClick(HexIndex hex)
		{
			// A left click while the cell menu is open only closes the menu and leaves the
			// selection unchanged.
			if (CellMenuHandler.Instance.IsOpen())
			{
				CellMenuHandler.Instance.DismissMenuAnchor();
			}
			else
			{
				var selected = _currentMap.GetSystem(hex);
				// The system viewer is switched only when the selection changes. Clicking the same
				// system again leaves it as it is, but the indicator, sector panel and highlight
				// are still refreshed.
				if (!ReferenceEquals(selected, _selectedSystem))
				{
					if (selected != null) // Switch viewer
					{
						_systemViewer.gameObject.SetActive(true);
						_systemViewer.Display(selected);
					}
					else
					{
						_systemViewer.gameObject.SetActive(false);
					}
				}
				_selectedSystem = selected;

				if (_selectedSystem != null)
				{
					_selectionIndicator.SetActive(true);
					// Places the indicator at the system's center hex, converted to a world
					// position.
					_selectionIndicator.transform.position = _selectedSystem.GetCenter().ToVector3();

					if (_selectedSystem.SectorId > -1)
					{
						_sectorViewer.gameObject.SetActive(true);
						_sectorViewer.Display(_currentMap.GetSector(_selectedSystem.SectorId));
					}
					else _sectorViewer.gameObject.SetActive(false);
				}
				else
				{
					_selectionIndicator.SetActive(false);
					_sectorViewer.gameObject.SetActive(false);
				}
				
				_viewer.Highlight(_selectedSystem);
			}
		}

		public void OnMapRightClick(HexIndex target)
		{
			// Closes any open menu, then builds a new menu for the target. The menu opens only if
			// UpdateContext added at least one entry.
			if (CellMenuHandler.Instance.IsOpen()) CellMenuHandler.Instance.DismissMenuAnchor();
			
			ContextObject context = new ContextObject();
			UpdateContext(target, context);

			if (context.Actions.Count > 0) CellMenuHandler.Instance.OpenMenuAt(target, context);
		}

		private void OnDeletePressed()
		{
			// Delete acts only while this controller is enabled and a system is selected.
			if (enabled)
			{
				if (_selectedSystem != null)
				{
					OnRemoveSystem(_selectedSystem.ID);
					_selectedSystem = null;
					_selectionIndicator.SetActive(false);
					_sectorViewer.gameObject.SetActive(false);
					_viewer.Highlight(_selectedSystem);
				}
			}
		}
	}
}
