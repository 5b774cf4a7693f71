/*
 * Keeps track of the UI panels of a Unity client and shows, hides or toggles them across sorting
 * layers. LoadScenePanels reads a scene's layer parents, panel prefabs and per-layer dismiss
 * masks. Panels are then created from those prefabs the first time their component type is asked
 * for, and reused by object name after that. A layer that has a dismiss mask is a solo layer: the
 * manager tracks at most one shown panel there, and opening another hides it. Panels on other
 * layers switch on and off on their own. The many Toggle wrappers call the private TogglePanel and
 * run the panel's presenter Setup only when the panel ends up on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Components.Interface;
using Assets.Code.Components.UI.Movements;
using Assets.UI_Resources.UI_Scripts.Panels;
using Assets.UI_Resources.UI_Scripts.Panels.BuildStructure;
using Assets.UI_Resources.UI_Scripts.Panels.FleetManagement;
using Assets.UI_Resources.UI_Scripts.Panels.GameEvent_Window;
using Assets.UI_Resources.UI_Scripts.Panels.Inventory;
using Prosper;
using Prosper.Board;
using Prosper.Client.UI.Messages;
using Prosper.ClientModel;
using Prosper.ClientObjects.Notifications;
using Prosper.Commons;
using Prosper.Commons.Entities.Messages;
using Prosper.Entities.Alliances;
using Prosper.Entities.Stations;
using Prosper.GamePieces.Structures;
using Prosper.UI.Popup;
using Starborne.Client.Assets.Code;
using Starborne.Client.Assets.Code.Components.UI.Search;
using Starborne.Client.Assets.Code.ClientModel.Handlers;
using Starborne.Client.Assets.Code.Systems.UI;
using Starborne.Client.Assets.Code.WebCore;
using Starborne.Client.Assets.UI_Resources.UI_Scripts;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels.Inventory;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels.Rankings;
using Starborne.Client.UI;
using Starborne.Shared.Commons.Attributes.Cards.Slots;
using Starborne.Commons.Networking;
using Starborne.Shared.WebCore.ResponseModels;
using Starborne.WebCore.Common.ResponseModels;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using Alliance = Prosper.Entities.Alliances.Alliance;
using CombatNotification = Prosper.ClientObjects.Notifications.CombatNotification;
using StarMissionRewardReceived = Prosper.ClientObjects.Notifications.StarMissionRewardReceived;

namespace Assets.UI_Resources.UI_Scripts
{
	public class UI_PanelManager : SingletonMonoBehaviour<UI_PanelManager>
	{
		/// <summary>
		/// Parent RectTransform for each sorting layer. It is rebuilt on every LoadScenePanels, so
		/// only the most recently loaded scene's layers can be found.
		/// </summary>
		private readonly Dictionary<UI_Manager.SortingLayers, RectTransform> _layerTransforms = new Dictionary<UI_Manager.SortingLayers, RectTransform>();

		//All panel prefabs keyed by an id string defind as '{scene-name}_{game-object-name}'
		private readonly Dictionary<string, UI_Prefab> _prefabNameToPrefab = new Dictionary<string, UI_Prefab>();
		//All SortingLayers enum values keyed by the game object name
		private readonly Dictionary<string, UI_Manager.SortingLayers> _panelToLayerReferences = new Dictionary<string, UI_Manager.SortingLayers>();
		//All GameObjects keyed by the game object name
		private readonly Dictionary<string, GameObject> _panelNameToGameObjectReferences = new Dictionary<string, GameObject>();
		//All Type names that inherit from Panel keyed by the Panel subclass type
		private readonly Dictionary<Type, string> _panelTypeToNameReferences = new Dictionary<Type, string>();

		/// <summary>
		/// A key's presence marks a layer as solo. The value is the panel currently shown on that
		/// layer, or null when none is shown. Keys come only from the scene's LayerMasks.
		/// </summary>
		private readonly Dictionary<UI_Manager.SortingLayers, GameObject> _soloPanelsByLayer = new Dictionary<UI_Manager.SortingLayers, GameObject>();
		/// <summary>
		/// Mask object for each solo layer. It is active exactly while a panel is tracked in that
		/// layer's solo slot. Its Button can be made non-interactable through
		/// DismissMaskDialogState.
		/// </summary>
		private readonly Dictionary<UI_Manager.SortingLayers, GameObject> _dismissMasksByLayer = new Dictionary<UI_Manager.SortingLayers, GameObject>();

		/// <summary>
		/// Must run before any panel lookup, because layer parents, layer mappings and solo layers
		/// all come from here. Prefab entries are not cleared, so prefabs from earlier scenes stay
		/// registered until UnloadScenePanels removes them.
		/// </summary>
		public void LoadScenePanels(UI_ScenePanels scenePanels)
		{
			_layerTransforms.Clear();

			foreach (UI_LayerTransform layerTransform in scenePanels.SortingLayerTransforms)
			{
				// Dictionary.Add throws if the scene lists the same layer transform type twice.
				_layerTransforms.Add(layerTransform.LayerTransformType, layerTransform.RectTransform);
			}

			//clear the type to name cache
			_panelTypeToNameReferences.Clear();

			// import all panel prefabs in the scene, populate the _panelNameToGameObjectReferences
			foreach (var prefab in scenePanels.PanelPrefabs)
			{
				// The key is scene name, an underscore, prefab name, then the layer's enum name
				// with no separator. For example, scene "Main", prefab "ChatPanel" and layer
				// Dialog give "Main_ChatPanelDialog". The same prefab can therefore be registered
				// once per layer.
				var panelName = scenePanels.gameObject.scene.name + "_" + prefab.Prefab.name + prefab.Layer;
				// A prefab already registered under the same key is skipped, so loading a scene
				// twice neither re-imports nor duplicates it.
				if (!_prefabNameToPrefab.ContainsKey(panelName))
				{
					_prefabNameToPrefab.Add(panelName, prefab);

					// Only prefabs flagged IsOn are instantiated at load. All others are created
					// on first request through GetPanel(Type).
					if (prefab.IsOn)
					{
						var panel = ImportPanel(prefab);
						if (panel is ConstructionPanel)
						{
							// A construction panel created at load gets its presenter's Setup
							// right away, the same call ToggleConstructionPanel makes when it
							// opens.
							panel.GetComponent<ConstructionPanelPresenter>().Setup();
						}
					}
				}
			}

			//add exclusive dismiss mask
			_dismissMasksByLayer.Clear();
			// Every solo slot is emptied on load, so no panel from a previous scene stays tracked
			// as shown.
			_soloPanelsByLayer.Clear();
			foreach (var mask in scenePanels.LayerMasks)
			{
				if (_soloPanelsByLayer.ContainsKey(mask.Layer))
				{
					_soloPanelsByLayer[mask.Layer] = null;
				}
				else
				{
					_soloPanelsByLayer.Add(mask.Layer, null);
				}

				// Add throws if two masks in the scene share a layer.
				_dismissMasksByLayer.Add(mask.Layer, mask.Mask);
			}
		}

		/// <summary>
		/// Removes this scene's prefab keys, built the same way as in LoadScenePanels, so later
		/// type lookups cannot import them.
		/// </summary>
		public void UnloadScenePanels(UI_ScenePanels scenePanels)
		{
			foreach (var prefab in scenePanels.PanelPrefabs)
			{
				var panelName = scenePanels.gameObject.scene.name + "_" + prefab.Prefab.name + prefab.Layer;
				if (_prefabNameToPrefab.ContainsKey(panelName))
				{
					_prefabNameToPrefab.Remove(panelName);
				}
			}

			// Keys are copied with ToList so entries can be removed while looping. A destroyed
			// Unity object compares equal to null, so only panels whose GameObject is already gone
			// are dropped.
			foreach (var prefabName in _panelNameToGameObjectReferences.Keys.ToList())
			{
				if (_panelNameToGameObjectReferences[prefabName] == null)
				{
					_panelNameToGameObjectReferences.Remove(prefabName);
				}
			}
		}

		/// <summary>
		/// Returns null for a layer the current scene did not register.
		/// </summary>
		public RectTransform GetSortingLayerTransform(UI_Manager.SortingLayers layer)
		{
			return _layerTransforms.ContainsKey(layer) ? _layerTransforms[layer] : null;
		}

		/// <summary>
		/// True only while a solo layer has a tracked panel. For a non-solo layer it is always
		/// false, even if panels on it are visible.
		/// </summary>
		public bool IsShowing(UI_Manager.SortingLayers layer)
		{
			bool result = GetSoloPanelForLayer(layer) != null;
			return result;
		}

		/// <summary>
		/// Subscribed on enable and removed on disable, so the static drag events hold no reference
		/// to a disabled or destroyed manager.
		/// </summary>
		protected void OnEnable()
		{
			DragHandler.OnDragStarted += DragStarted;
			DragHandler.OnDragEnded += DragEnded;
		}

		protected void OnDisable()
		{
			DragHandler.OnDragStarted -= DragStarted;
			DragHandler.OnDragEnded -= DragEnded;
		}

		/// <summary>
		/// Creates the prefab under its layer's parent and records the new object's name against
		/// both the object and its layer. An earlier entry with the same name is overwritten, so a
		/// later lookup by that name returns the newest instance. The result is null if the prefab
		/// has no AViewElement.
		/// </summary>
		public AViewElement ImportPanel(UI_Prefab uiPrefab)
		{
			var panelObj = UI_PrefabImporter.Import(uiPrefab.Prefab, GetSortingLayerTransform(uiPrefab.Layer));

			if (_panelNameToGameObjectReferences.ContainsKey(panelObj.name))
			{
				_panelNameToGameObjectReferences[panelObj.name] = panelObj;
			}
			else
			{
				_panelNameToGameObjectReferences.Add(panelObj.name, panelObj);
			}

			if (_panelToLayerReferences.ContainsKey(panelObj.name))
			{
				_panelToLayerReferences[panelObj.name] = uiPrefab.Layer;
			}
			else
			{
				_panelToLayerReferences.Add(panelObj.name, uiPrefab.Layer);
			}

			var viewElement = panelObj.GetComponent<AViewElement>();
			return viewElement;
		}

		//***Shortcuts for getting singular panels in the SortingLayers.Dialog and SortingLayers.Exclusive Layers
		public GameObject CurrentExclusivePanel { get { return GetSoloPanelForLayer(UI_Manager.SortingLayers.Exclusive); } }
		public GameObject CurrentDialogPanel { get { return GetSoloPanelForLayer(UI_Manager.SortingLayers.Dialog); } }

		/// <summary>
		/// Logs an error and returns null for an unknown name. A known name whose object was
		/// destroyed also yields null, through Unity's overloaded equality.
		/// </summary>
		private GameObject GetPanel(string panelName)
		{
			if (!_panelNameToGameObjectReferences.ContainsKey(panelName))
			{
				Debug.LogError("Could not find a panel entry for " + panelName);
				return null;
			}
			return _panelNameToGameObjectReferences[panelName];
		}

		/// <summary>
		/// Resolves a panel by component type. If no instance with that component exists yet, or
		/// the cached one was destroyed, a new one is imported from the first registered prefab
		/// that carries the type. If no registered prefab has that component, GetPanelPrefab
		/// returns null and ImportPanel throws when it reads the prefab.
		/// </summary>
		private GameObject GetPanel(Type type)
		{
			GameObject panel;
			var panelName = GetPanelTypeName(type);
			if (string.IsNullOrEmpty(panelName))
			{
				panel = ImportPanel(GetPanelPrefab(type)).gameObject;
			}
			else
			{
				panel = GetPanel(panelName);
				if (panel == null)
				{
					panel = ImportPanel(GetPanelPrefab(type)).gameObject;
				}
			}

			return panel;
		}

		private UI_Prefab GetPanelPrefab(Type type)
		{
			// Checks only the prefab's root GameObject. Dictionary enumeration order is not
			// specified, so when several prefabs carry the type, which one is picked is not
			// defined.
			return _prefabNameToPrefab.Values.FirstOrDefault(p => p.Prefab.GetComponent(type));
		}

		private GameObject GetSoloPanelForLayer(UI_Manager.SortingLayers layer)
		{
			if (!_soloPanelsByLayer.ContainsKey(layer))
			{
				return null;
			}

			return _soloPanelsByLayer[layer];
		}

		private GameObject GetDismissMaskForLayer(UI_Manager.SortingLayers layer)
		{
			if (!_dismissMasksByLayer.ContainsKey(layer))
			{
				return null;
			}

			return _dismissMasksByLayer[layer];
		}

		/// <summary>
		/// Throws rather than returning a default, because every panel handled here is expected to
		/// have been created through ImportPanel.
		/// </summary>
		private UI_Manager.SortingLayers GetPanelSortingLayer(string panelName)
		{
			if (!_panelToLayerReferences.ContainsKey(panelName))
			{
				throw new KeyNotFoundException("Could not find a SortingLayers entry for " + panelName);
			}
			return _panelToLayerReferences[panelName];
		}

		/// <summary>
		/// Searches live instances once per type and caches the found name until the next
		/// LoadScenePanels. A miss is not cached, so the search runs again on the next call. A
		/// cached name can outlive its object, and GetPanel(Type) handles that by importing again.
		/// </summary>
		private string GetPanelTypeName(Type panelType)
		{
			if (!_panelTypeToNameReferences.ContainsKey(panelType))
			{
				var panel = _panelNameToGameObjectReferences.Values.FirstOrDefault(panelObject =>
					panelObject != null && panelObject.GetComponent(panelType) != null);

				if (panel == null)
				{
					// this panel is not instantiated.
					return null;
				}
				_panelTypeToNameReferences.Add(panelType, panel.name);
			}
			return _panelTypeToNameReferences[panelType];
		}

		/// <summary>
		/// Returns the panel when it ends up toggled on and null when it ends up off. The wrappers
		/// use this to run Setup only on open. dontDiscardIfCurrent has effect only on solo layers,
		/// and the layer is read from the panel's name.
		/// </summary>
		private GameObject TogglePanel(Type type, bool dontDiscardIfCurrent = false)
		{
			var panel = GetPanel(type);
			var layer = GetPanelSortingLayer(panel.name);

			// The given panel must exist!
			if (!panel)
			{
				throw new MissingReferenceException($"Cannot get panel {type} in {layer}");
			}

			// If the panel can be a solo panel, solo it.
			var isSolo = _soloPanelsByLayer.ContainsKey(layer);
			if (isSolo)
			{
				ToggleSoloPanel(panel, layer, dontDiscardIfCurrent);
			}
			else
			{
				TogglePanel(panel);
			}

			return panel.GetComponent<AViewElement>().ToggledOn ? panel : null;
		}

		/// <summary>
		/// Cases with A as the current solo panel: toggling A hides it, empties the slot and turns
		/// the mask off; toggling A with dontDiscardIfCurrent returns with nothing changed;
		/// toggling B hides A, shows B, stores B and turns the mask on. With the slot empty,
		/// toggling B shows and stores it. The mask is not null-checked, which relies on solo
		/// layers and masks being registered together.
		/// </summary>
		private void ToggleSoloPanel(GameObject toggledPanel, UI_Manager.SortingLayers layer, bool dontDiscardIfCurrent = false)
		{
			// Keep track of the solo panel on given layer
			var soloPanel = GetSoloPanelForLayer(layer);

			bool discard = toggledPanel == soloPanel && !dontDiscardIfCurrent;
			var dismissMask = GetDismissMaskForLayer(layer);


			//if it's the same panel and we want to keep it
			if (toggledPanel == soloPanel)
			{
				if (dontDiscardIfCurrent)
				{
					return;
				}
			}

			//new panel if we are not discarding it
			if (discard)
			{
				toggledPanel = null;
			}


			if (soloPanel)
			{
				soloPanel.GetComponent<AViewElement>().OnToggle(false);
			}
			if (toggledPanel)
			{
				toggledPanel.GetComponent<AViewElement>().OnToggle(true);
			}

			//the new solo panel is the toggled panel
			soloPanel = !discard ? toggledPanel : null;

			// The mask is active only while a live panel holds the slot.
			dismissMask.SetActive(soloPanel != null && soloPanel);

			//re assign the object reference to the solo panel of the given layer
			_soloPanelsByLayer[layer] = soloPanel;
		}

		/// <summary>
		/// Flips the element's ToggledOn flag and reports the new state through OnToggle. It does
		/// not touch solo slots or masks, so using it on a solo-layer panel leaves the tracking
		/// unchanged. Null or destroyed objects are ignored.
		/// </summary>
		public void TogglePanel(GameObject toggledPanel)
		{
			if (!toggledPanel)
			{
				return;
			}
			var panel = toggledPanel.GetComponent<AViewElement>();
			panel.ToggledOn = !panel.ToggledOn;
			panel.OnToggle(panel.ToggledOn);

		}

		/// <summary>
		/// Hides currentPanel and shows panelToShow, then sets the mask from the result. The
		/// reassignment of currentPanel is local only and no solo slot is updated, so the caller
		/// must keep its own record. mask must not be null.
		/// </summary>
		public void ShowSoloPanel(GameObject currentPanel, GameObject panelToShow, GameObject mask)
		{

			if (currentPanel)
			{
				currentPanel.GetComponent<AViewElement>().OnToggle(false);
			}
			if (panelToShow)
			{
				panelToShow.GetComponent<AViewElement>().OnToggle(true);
			}

			currentPanel = panelToShow;
			mask.SetActive(currentPanel != null && currentPanel);

		}

		/// <summary>
		/// Always shows, never toggles off. On a solo layer the tracked panel is hidden first, even
		/// when it is this same panel, which then receives OnToggle(false) followed by
		/// OnToggle(true). Non-solo layers hide nothing. Any layer with a mask gets that mask
		/// activated.
		/// </summary>
		public T Show<T>()
		{
			//panel are the only uiElements currently shown here, going to have to think about a system that is capable of dealing with others after a while
			var panelObj = GetPanel(typeof(T));
			var layer = GetPanelSortingLayer(panelObj.name);

			//if the prefabe belongs to a solo layer
			if (_soloPanelsByLayer.ContainsKey(layer))
			{
				//dismisses the current solo panel
				GameObject currentPanel = GetSoloPanelForLayer(layer);
				if (currentPanel != null)
				{
					currentPanel.GetComponent<AViewElement>().OnToggle(false);
				}

				//set the current panel to th new current once teh fomer has been dismissed
				_soloPanelsByLayer[layer] = panelObj;
			}

			//if this layer has a dismiss mask, activate it
			if (_dismissMasksByLayer.ContainsKey(layer))
			{
				_dismissMasksByLayer[layer].SetActive(true);
			}

			panelObj.GetComponent<AViewElement>().OnToggle(true);
			return panelObj.GetComponent<T>();
		}

		/// <summary>
		/// Finding the panel by type may instantiate it when no instance exists yet.
		/// </summary>
		public void Dismiss<T>()
		{
			var panelObj = GetPanel(typeof(T));
			Dismiss(panelObj);
		}

		/// <summary>
		/// The hover tooltip is hidden before the checks, so it is hidden even for ignored panels.
		/// On a solo layer the slot is cleared whether or not this panel was the one tracked there.
		/// </summary>
		public void Dismiss(GameObject panel)
		{
			//prevent the creation of a tooltip
			SingletonSerializedMonoBehaviour<UI_Manager>.Instance.HideHoverTooltip();

			//ignores null or disabled panels
			if (panel == null || !panel.activeSelf)
			{
				// activeSelf is false for a panel that is already deactivated, so dismissing it
				// again does nothing.
				return;
			}

			var viewElement = panel.GetComponent<AViewElement>();

			if (viewElement == null)
			{
				Debug.LogWarning("no AViewElement to dismiss, there is something fishy here");
				return;
			}

			viewElement.OnToggle(false);

			// Throws KeyNotFoundException for a panel that was not created through ImportPanel.
			UI_Manager.SortingLayers panelSortingLayer = GetPanelSortingLayer(panel.name);
			if (_soloPanelsByLayer.ContainsKey(panelSortingLayer))
			{
				_soloPanelsByLayer[panelSortingLayer] = null;
			}
			//if this layer has a dismiss mask, deactivate it
			if (_dismissMasksByLayer.ContainsKey(panelSortingLayer))
			{
				_dismissMasksByLayer[panelSortingLayer].SetActive(false);
			}
		}

		/// <summary>
		/// Only solo layers can be dismissed this way. An empty slot passes null to Dismiss, which
		/// then only hides the tooltip.
		/// </summary>
		public void Dismiss(UI_Manager.SortingLayers layer)
		{
			if (!_soloPanelsByLayer.ContainsKey(layer)) {
				return;
			}
			GameObject panel = _soloPanelsByLayer[layer];

			Dismiss(panel);
			SingletonSerializedMonoBehaviour<UI_Manager>.Instance.HideHoverTooltip();
		}


		public void DismissCurrentExclusive()
		{
			Dismiss(UI_Manager.SortingLayers.Exclusive);
		}

		/// <summary>
		/// Saves the chat panel's state after the toggle as bool.ToString ("True" or "False") under
		/// "showChatOnStartup", and writes the prefs right away.
		/// </summary>
		public void ToggleChatPanel()
		{
			TogglePanel(typeof(ChatPanel));

			var toToggle = GetPanel(typeof(ChatPanel)).GetComponent<AViewElement>().ToggledOn;
			StarbornePrefs.SetString("showChatOnStartup", toToggle.ToString());
			StarbornePrefs.Save();
		}

		/// <summary>
		/// achievementToExpandId is passed unchanged to the presenter and defaults to -1.
		/// </summary>
		public void ToggleAchievementPanel(int achievementToExpandId = -1)
		{
			var panel = TogglePanel(typeof(AchievementPanel));
			if (panel)
				panel.GetComponent<AchievementPanelPresenter>().Setup(achievementToExpandId);
		}

		public void ToggleMessagePanel()
		{
			TogglePanel(typeof(MessageWindow));
			// Combat notifications are removed on every call, whether the window opened or closed.
			NotificationRelay.RemoveNotificationsOfType<CombatNotification>();
		}

		public void ToggleInventoryPanel()
		{
			var panel = TogglePanel(typeof(InventoryPanel));
			if (panel)
				panel.GetComponent<InventoryPanelPresenter>().Setup();
			// The inventory item request runs on every call, including when the panel closes. The
			// overload that takes a panel key does not make this request.
			SingletonMonoBehaviour<WebCoreService>.Instance.GetNewInventoryItems();
		}

		public void ToggleInventoryPanel(string panelKey)
		{
			var panel = TogglePanel(typeof(InventoryPanel));
			if (panel)
				panel.GetComponent<InventoryPanelPresenter>().Setup(panelKey);
		}

		public void ToggleRankingsPanel()
		{
			var panel = TogglePanel(typeof(RankingPanel));
			if (panel)
				panel.GetComponent<RankingPanelPresenter>().Setup();
		}

		public void ToggleMovementListPanel()
		{
			var panel = TogglePanel(typeof(MovementListWindow));
			if (panel)
				panel.GetComponent<MovementListWindow>().Setup();
		}

		public void ToggleHelpPanel()
		{
			var panel = TogglePanel(typeof(HelpPanel));
			if (panel)
				panel.GetComponent<HelpPanelPresenter>().Setup();
		}

		public void ToggleSupportPanel()
		{
			TogglePanel(typeof(SupportTicketWindow));
		}

		public void ToggleStationManagementPanel()
		{
			var panel = TogglePanel(typeof(StationManagementPanel));
			if (panel)
				panel.GetComponent<StationManagementPresenter>().Setup();
		}

		public void ToggleFleetManagementPanel(Fleet toExpand = null)
		{
			var panel = TogglePanel(typeof(FleetManagementPanel));
			if (panel)
				panel.GetComponent<FleetManagementPresenter>().Setup(toExpand);
		}

		public void ToggleFreightManagementPanel(Station originStation = null)
		{
			var panel = TogglePanel(typeof(FreightManagementPanel));
			if (panel)
				panel.GetComponent<FreightManagementPanelPresenter>().Setup(originStation);
		}

		/// <summary>
		/// Uses dontDiscardIfCurrent, so on a solo layer an already open alliance panel stays open.
		/// Setup still runs because the panel reads as on, which re-targets the open panel. A null
		/// alliance falls back to the local player's alliance.
		/// </summary>
		public void ShowAlliancePanel(Alliance alliance = null)
		{
			var panel = TogglePanel(typeof(AlliancePanel), dontDiscardIfCurrent: true);
			if (panel)
				panel.GetComponent<AlliancePanelPresenter>().Setup(alliance ?? Player.Me.Alliance());
			NotificationRelay.RemoveNotificationsOfType<InvitationReceived>();
		}

		public void ToggleAlliancePanel(Alliance alliance = null)
		{
			var panel = TogglePanel(typeof(AlliancePanel));
			if (panel)
				panel.GetComponent<AlliancePanelPresenter>().Setup(alliance ?? Player.Me.Alliance());
		}

		public void ToggleConstructionPanel()
		{
			var panel = TogglePanel(typeof(ConstructionPanel));
			if (panel)
				panel.GetComponent<ConstructionPanelPresenter>().Setup();
		}

		public void ToggleShipyardPanel()
		{
			TogglePanel(typeof(ShipyardPanel));
		}

		public void ToggleStationInfoPanel()
		{
			TogglePanel(typeof(StationInfoPanel));
		}

		public void ToggleAdminPanel()
		{
			var panel = TogglePanel(typeof(AdminPanel));
			if (panel)
				panel.GetComponent<AdminPanel>().Init();
		}

		public void ToggleStationSettingsPanel()
		{
			var panel = TogglePanel(typeof(StationSettingsPanel));
			if(panel)
			{
				StationSettingsPanel stationSettingsPanel = panel.GetComponent<StationSettingsPanel>();
				stationSettingsPanel.Display();
			}
		}

		public void ToggleSearchPanel()
		{
			TogglePanel(typeof(SearchBox));
		}

		public void ToggleGameSettingsPanel()
		{
			var panel = TogglePanel(typeof(SettingsPanel));
			if (panel)
				panel.GetComponent<SettingsPanel>().Setup();
		}

		public void ToggleGameSettingsPanelAsDialog()
		{
			var panel = TogglePanel(typeof(SettingsPanel));
			if (panel)
				panel.GetComponent<SettingsPanel>().Setup();
		}

		public void ToggleLoginPanel()
		{
			var panel = TogglePanel(typeof(LoginPanel));
			if (panel)
				panel.GetComponent<LoginPanelPresenter>().Setup();
		}

		public void ToggleEulaPanel(int eulaId = 0, string eulaContent = "")
		{
			var panel = TogglePanel(typeof(EulaPanel));
			if (panel)
				panel.GetComponent<EulaPanelPresenter>().Setup(eulaId, eulaContent);
		}

		public void ToggleServerListPanel()
		{
			var panel = TogglePanel(typeof(ServerListPanel));
			if (panel)
				panel.GetComponent<ServerListPanelPresenter>().Setup();
		}

		/// <summary>
		/// Same open-or-keep behaviour as ShowAlliancePanel: an open server list stays shown and is
		/// set up again.
		/// </summary>
		public void ShowServerListPanel()
		{
			var panel = TogglePanel(typeof(ServerListPanel), dontDiscardIfCurrent: true);
			if (panel)
				panel.GetComponent<ServerListPanelPresenter>().Setup();
		}

		/// <summary>
		/// Any argument left out reaches the presenter's Setup as null.
		/// </summary>
		public void ToggleCreatePlayerPanel(ServerModel server = null, SectorInfo sectorInfo = null, Dictionary<string, string[]> avatarImageIdsByGroupId = null)
		{
			var panel = TogglePanel(typeof(CreatePlayerPanel));
			if (panel)
				panel.GetComponent<CreatePlayerPanelPresenter>().Setup(server, sectorInfo, avatarImageIdsByGroupId);
		}

		public void ToggleRegistrationPanel()
		{
			var panel = TogglePanel(typeof(RegistrationPanel));
			if(panel)
			{
				panel.GetComponent<RegistrationPanelPresenter>().Setup();
			}
		}

		public void DismissCurrentExclusiveWithCellSelection()
		{
			Dismiss(UI_Manager.SortingLayers.ExclusiveWithCellSelection);
		}

		public void ToggleEventWindow(Cell cell)
		{
			var panel = TogglePanel(typeof(GameEventPanel));
			if (panel)
				panel.GetComponent<GameEventPanelPresenter>().Setup(cell);
		}

		/// <summary>
		/// Without a structure type, the panel is set up for StructureType.TradingPost.
		/// </summary>
		public void ToggleBuildStructurePanel(Cell cell)
		{
			var panel = TogglePanel(typeof(BuildStructurePanel));
			if (panel)
				panel.GetComponent<BuildStructurePanelPresenter>().Setup(cell, StructureType.TradingPost);
		}

		public void ToggleBuildStructurePanel(Cell cell, StructureType type)
		{
			var panel = TogglePanel(typeof(BuildStructurePanel));
			if (panel)
				panel.GetComponent<BuildStructurePanelPresenter>().Setup(cell, type);
		}

		public void ToggleBuildingsPanel()
		{
			var panel = TogglePanel(typeof(ConstructionPanel));
			if (panel)
				panel.GetComponent<ConstructionPanelPresenter>().Setup();
		}

		/// <summary>
		/// Sets whether the Dialog layer mask's Button accepts clicks. Nothing happens if the
		/// current scene has no Dialog mask.
		/// </summary>
		public void DismissMaskDialogState(bool state)
		{
			var mask = GetDismissMaskForLayer(UI_Manager.SortingLayers.Dialog);
			if (mask != null)
			{
				mask.GetComponent<Button>().interactable = state;
			}
		}

		public void DismissCurrentDialog()
		{
			Dismiss(UI_Manager.SortingLayers.Dialog);
		}

		/// <summary>
		/// Each generic dialog toggle makes the Dialog mask non-interactable after both opening and
		/// closing. It returns the component only when the dialog ends up shown, otherwise null.
		/// </summary>
		public GenericInfo ToggleGenericInfo()
		{
			var panel = TogglePanel(typeof(GenericInfo));
			DismissMaskDialogState(false);
			return panel ? panel.GetComponent<GenericInfo>() : null;
		}

		public GenericDialog ToggleGenericDialog()
		{
			var panel = TogglePanel(typeof(GenericDialog));
			DismissMaskDialogState(false);
			return panel ? panel.GetComponent<GenericDialog>() : null;
		}

		public GenericInputFieldDialog ToggleGenericInputFieldDialog()
		{
			var panel = TogglePanel(typeof(GenericInputFieldDialog));
			DismissMaskDialogState(false);
			return panel ? panel.GetComponent<GenericInputFieldDialog>() : null;
		}

		public GenericDropdownDialog ToggleGenericDropdownDialog()
		{
			var panel = TogglePanel(typeof(GenericDropdownDialog));
			DismissMaskDialogState(false);
			return panel ? panel.GetComponent<GenericDropdownDialog>() : null;
		}

		public GenericColorPickerDialog ToggleGenericColorPickerDialog()
		{
			var panel = TogglePanel(typeof(GenericColorPickerDialog));
			DismissMaskDialogState(false);
			return panel ? panel.GetComponent<GenericColorPickerDialog>() : null;
		}

		public GenericLoading ToggleGenericLoadingDialog()
		{
			var panel = TogglePanel(typeof(GenericLoading));
			DismissMaskDialogState(false);
			return panel ? panel.GetComponent<GenericLoading>() : null;
		}

		public void ToggleDisconnectionDialog()
		{
			TogglePanel(typeof(DisconnectionDialog));
			DismissMaskDialogState(false);
		}

		/// <summary>
		/// Setup runs only when the toggle left the dialog open.
		/// </summary>
		public void ToggleFleetCreationDialog()
		{
			var panel = TogglePanel(typeof(CreateFleetDialog));
			if (!panel)
			{
				return;
			}

			panel.GetComponent<CreateFleetDialog>().Setup();
		}

		public void ToggleAchievementRewardDialog(short achievementId, int cacheSlot,
			PersistentNotification attachedNotification = null)
		{
			var panel = TogglePanel(typeof(AchievementRewardPanel));
			if (!panel)
			{
				return;
			}

			panel.GetComponent<AchievementRewardPanelPresenter>().Setup(achievementId, cacheSlot, attachedNotification);
		}

		/// <summary>
		/// A null mail leads to the parameterless Setup.
		/// </summary>
		public void ToggleCreateMailDialog(MailMessage mail = null)
		{
			var panel = TogglePanel(typeof(CreateMailWindow));
			if (!panel)
			{
				return;
			}

			if (mail != null)
				panel.GetComponent<CreateMailWindow>().Setup(mail);
			else
				panel.GetComponent<CreateMailWindow>().Setup();
		}

		/// <summary>
		/// Wraps the single player in a one-element recipient array.
		/// </summary>
		public void ToggleCreateMailDialog(Player player)
		{
			ToggleCreateMailDialog(new[] { player });
		}

		public void ToggleCreateMailDialog(Player[] recipients)
		{
			var panel = TogglePanel(typeof(CreateMailWindow));
			if (!panel)
			{
				return;
			}

			panel.GetComponent<CreateMailWindow>().Setup(recipients);
		}

		public void ToggleViewMailDialog(AbstractMessage mail)
		{
			var panel = TogglePanel(typeof(ViewMailWindow));
			if (!panel)
			{
				return;
			}

			panel.GetComponent<ViewMailWindow>().Setup(mail);
		}

		public void ToggleViewCardDialog(Prosper.Attributes.Cards.AttachedCard item, Prosper.Attributes.Cards.ICardHolder cardHolder)
		{
			var panel = TogglePanel(typeof(CardWindow));
			if (!panel)
			{
				return;
			}

			panel.GetComponent<CardWindow>().Setup(item, cardHolder);
		}

		/// <summary>
		/// The third Setup argument is always false here, while showCraftingSection comes from the
		/// caller.
		/// </summary>
		public void ToggleViewCardDialog(Prosper.Attributes.Cards.Card item, bool showCraftingSection = true)
		{
			var panel = TogglePanel(typeof(CardWindow));
			if (!panel)
			{
				return;
			}

			panel.GetComponent<CardWindow>().Setup(item, showCraftingSection, false);
		}

		public void ToggleCardCacheReceivedDialog(int cacheId)
		{
			var panel = TogglePanel(typeof(CardCacheReceivedWindow));
			if(!panel)
			{
				return;
			}

			panel.GetComponent<CardCacheReceivedWindow>().Setup(cacheId);
		}

		public void ToggleStarMissionCompletePanel(StarMissionRewardReceived notification)
		{
			var panel = TogglePanel(typeof(StarMissionRewardPanel));
			if (!panel)
			{
				return; 
			}
			panel.GetComponent<StarMissionRewardPresenter>().Setup(notification);
		}

		/// <summary>
		/// Setup is chosen by the runtime type of target, checked in this order: Station, Fleet,
		/// FleetEvent. A FleetEvent gets no slot index. For any other target the dialog stays open
		/// without Setup.
		/// </summary>
		public void ToggleSelectCardDialog(object target, Prosper.Attributes.Cards.CardDuration durationType, CardSlotIndex slotIndex = CardSlotIndex.NONE)
		{
			var panel = TogglePanel(typeof(SelectCardDialog));
			if (!panel)
			{
				return;
			}

			var selectCardDialog = panel.GetComponent<SelectCardDialog>();
			if (target is Station)
			{
				selectCardDialog.Setup((Station)target, durationType, slotIndex);
			}
			else if (target is Fleet)
			{
				selectCardDialog.Setup((Fleet)target, durationType, slotIndex);
			}
			else if (target is Prosper.GameEvents.FleetEvent)
			{
				selectCardDialog.Setup((Prosper.GameEvents.FleetEvent)target, durationType);
			}
		}

		public void ToggleProfileDialog(short playerId)
		{
			var panel = TogglePanel(typeof(ProfileWindow));
			if (!panel)
			{
				return;
			}

			panel.GetComponent<ProfileWindow>().Setup(playerId);
		}

		public void ToggleAvatarSelectionPanel(string currentImageId, Dictionary<string, string[]> avatarImageIds)
		{
			var panel = TogglePanel(typeof(AvatarSelectionPanel));
			if (!panel)
			{
				return;
			}

			// The default callback sends the chosen image id to the server as a SetPlayerSetting
			// operation with the AvatarImageId parameter.
			Action<string> callback = (selected) =>
			{
				NetworkRelay.SendOperation(OperationCode.SetPlayerSetting, new ParameterPair(ParameterCode.AvatarImageId, selected));
			};

			panel.GetComponent<AvatarSelectionPanel>().Setup(currentImageId, avatarImageIds, callback);
		}

		/// <summary>
		/// Same as the overload above, but the caller decides what happens with the chosen image
		/// id.
		/// </summary>
		public void ToggleAvatarSelectionPanel(string currentImageId, Dictionary<string, string[]> avatarImageIds, Action<string> callback)
		{
			var panel = TogglePanel(typeof(AvatarSelectionPanel));
			if (!panel)
			{
				return;
			}

			panel.GetComponent<AvatarSelectionPanel>().Setup(currentImageId, avatarImageIds, callback);
		}
		
		public void TogglePaymentConfirmationPanel(OfferResponseModel platOffer)
		{
			var panel = TogglePanel(typeof(PayementConfirmationPanel));
			if (!panel)
			{
				return;
			}

			panel.GetComponent<PayementConfirmationPanelPresenter>().Setup(platOffer);
		}

        private void DragStarted(GameObject obj)
		{
		}

		private void DragEnded()
		{
		}
	}
}
