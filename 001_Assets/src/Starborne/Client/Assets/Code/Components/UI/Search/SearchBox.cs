/*
 * Shows a search panel whose results, built from the trimmed text of an input field, appear in a
 * pooled scroll list. Init creates the adapter, and a coroutine initializes it one frame later
 * before running the first search. While the panel is enabled, player additions, removals and
 * login changes run the search again. PopulateFromInput puts matching players, stations and fleets
 * into SearchConfig.Data, which the adapter reads by item index and binds to view holders by
 * runtime type. Clicking a result moves the camera to it and toggles the search panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using frame8.Logic.Misc.Visual.UI;
using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;
using Prosper;
using Prosper.Entities.Stations;
using Prosper.Localization;
using Starborne.Client.Handlers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UI_Manager = Assets.UI_Resources.UI_Scripts.UI_Manager;
using UI_PanelManager = Assets.UI_Resources.UI_Scripts.UI_PanelManager;

namespace Starborne.Client.Assets.Code.Components.UI.Search
{
    [RequireComponent(typeof(PanelHeader))]
    public class SearchBox : global::Assets.Code.Components.Interface.ViewElementFade
    {
        [Header("Search Box")]
        public TMPro.TMP_InputField InputField;

        [Serializable]
        public class PlayerSearchParams : ScrollRectItemsAdapter.BaseParams
        {
            public RectTransform Prefab;
            /// <summary>
            /// Shared between PopulateFromInput, which refills it, and the adapter, which indexes
            /// it by item position. Entries must be a Player, Station or Fleet.
            /// </summary>
            public List<object> Data = new List<object>();
        }

        [Header("Item Pooling Config")]
        public PlayerSearchParams SearchConfig;

        public UnityEvent OnItemsUpdated;

        public override void OnEnable()
        {
            base.OnEnable();

            PlayerHandler.PlayersAdded += OnPlayerListModified;
            PlayerHandler.PlayersRemoved += OnPlayerListModified;
            PlayerHandler.PlayerLoginStateChanged += OnPlayerLoginStateChanged;
        }

        public override void OnDisable()
        {
            base.OnDisable();

            PlayerHandler.PlayersAdded -= OnPlayerListModified;
            PlayerHandler.PlayersRemoved -= OnPlayerListModified;
            PlayerHandler.PlayerLoginStateChanged -= OnPlayerLoginStateChanged;
        }


        public override void Init(global::Assets.Code.Components.Interface.AViewElement parent = null)
        {
            base.Init(parent);
            PanelHeader.SetupHeader("Search");
            _adapter = new SearchScrollRectAdapter();
            StartCoroutine(DelayedInit());
        }

        public override void Discard()
        {
            // Init may not have run yet, so the adapter can still be null here.
            if (_adapter != null)
            {
                _adapter.Dispose();
            }
        }


        private SearchScrollRectAdapter _adapter;

        private IEnumerator DelayedInit()
        {
            // Waiting one frame means the adapter is initialized after Init has returned. OnUpdate
            // has to come after that initialization, because the search resizes the adapter.
            yield return null;
            _adapter.Init(SearchConfig);
            OnUpdate();
        }

        private void PopulateFromInput(string query)
        {
            // Non-NPC players are the base set for both branches below.
            var players = PlayerManager.AllPlayers.Where(x => !x.IsNpc).ToList();
            var searchableList = new List<object>();

            // An admin who types /removable in any letter case gets only removable players, with
            // no stations or fleets.
            if (Player.Me.IsAdmin && !string.IsNullOrEmpty(query) && query.ToLower().Equals("/removable")) 
            {
                searchableList.AddRange(players.Where((p) => p.IsRemovable).ToList().Cast<object>());
            } else {

                // Case-insensitive substring match. An empty query keeps every non-NPC player and
                // skips the stations and fleets below.
                searchableList.AddRange(players.Where(player => string.IsNullOrEmpty(query) || player.Name.ToLower().Contains(query.ToLower())).Cast<object>());

                if (!string.IsNullOrEmpty(query))
                {
                    var stations = StationHandler.Instance.GetAll().Where(s => !s.Owner.IsNpc).ToList();
                    var stationList = stations.Where(station => station.Name.ToLower().Contains(query.ToLower())).Cast<object>();

                    searchableList.AddRange(stationList);

                    // Admins get no fleet results, and other players search only the fleets of
                    // their own empire.
                    if (!Player.Me.IsAdmin && Player.Me.Empire != null)
                    {
                        var fleets = Player.Me.Empire.Fleets.ToList();
                        var fleetList = fleets.Where(fleet => fleet.Name.ToLower().Contains(query.ToLower())).Cast<object>();

                        searchableList.AddRange(fleetList);
                    }
                }
            }

            // Data is replaced before the count changes, so holders bound for the new count read
            // the new entries. The order is players, then stations, then fleets.
            SearchConfig.Data.Clear();
            SearchConfig.Data.AddRange(searchableList);
            _adapter.ChangeItemCountTo(searchableList.Count);

            if (OnItemsUpdated != null)
                OnItemsUpdated.Invoke();
        }

        private void OnPlayerListModified(params Player[] players)
        {   
            OnUpdate();
        }

        private void OnPlayerLoginStateChanged(Player obj)
        {
            OnUpdate();
        }

        public void OnUpdate()
        {
            // Writes the trimmed text back into the field, so leading and trailing spaces also
            // disappear from what the user sees.
            InputField.text = InputField.text.Trim();
            PopulateFromInput(InputField.text);
        }


        public class SearchItemViewHolder : BaseItemViewsHolder
        {
            TMPro.TextMeshProUGUI _label;
            Image _icon;
            Button _button;

            public void Setup(Player player)
            {
                GetComponents();

                // Example: an online, removable player seen by an admin shows the name, then a
                // positive " [Online]" tag, then a negative " [REMOVABLE]" tag. Non-admins see the
                // name only.
                _label.text = string.Format("{0}{1}{2}",
                    player.Name,
                    PlayerManager.Me.IsAdmin && player.IsOnline ? UI_Manager.Positive(" [Online]") : string.Empty,
                    Player.Me.IsAdmin && player.IsRemovable ? UI_Manager.Negative(" [REMOVABLE]") : string.Empty);
                _icon.sprite = UIImageHandler.Instance.SearchPlayerIcon;

                // Holders are recycled for other items, so earlier listeners are removed first.
                // Otherwise a click would also run the previous item's action.
                _button.onClick.RemoveAllListeners();
                _button.onClick.AddListener(() =>
                {

                    RtsCameraControl.Instance.GoToEmpire(EmpireManager.RuledBy(player));

                    UI_PanelManager.Instance.ToggleSearchPanel();
                });
            }

            public void Setup(Station station)
            {
                GetComponents();
                // The level is shown one-based after a literal "L-0". Example: level 0 of station
                // "Alpha" owned by "Beta" reads "L-01 Alpha - Beta".
                _label.text = string.Format("L-0{1} {0} - {2}", station.Name, station.Level + 1, station.Owner.Name);
                _icon.sprite = UIImageHandler.Instance.SearchStationIcon;

                _button.onClick.RemoveAllListeners();
                _button.onClick.AddListener(() =>
                {

                    RtsCameraControl.Instance.GoToStation(station);

                    UI_PanelManager.Instance.ToggleSearchPanel();
                });
            }

            public void Setup(Fleet fleet)
            {
                GetComponents();
                // Uses the same one-based level label as stations, followed by the localized ship
                // class name and then the fleet name.
                _label.text = string.Format("L-0{1} {2} - {0}", fleet.Name, fleet.Level + 1, Localize.ShipClass(((Unit)fleet).Type).ClassName);
                _icon.sprite = UIImageHandler.Instance.SearchFleetIcon;

                _button.onClick.RemoveAllListeners();
                _button.onClick.AddListener(() =>
                {
                    RtsCameraControl.Instance.GoToHex(fleet.Position);

                    UI_PanelManager.Instance.ToggleSearchPanel();
                });
            }

            /// <summary>
            /// Looked up again on every Setup. GetComponentInChildren also checks root itself and
            /// returns the first match, so the label and icon are the first text and Image found
            /// under root.
            /// </summary>
            private void GetComponents()
            {
                _label = root.gameObject.GetComponentInChildren<TMPro.TextMeshProUGUI>();
                _icon = root.gameObject.GetComponentInChildren<Image>();
                _button = root.gameObject.GetComponent<Button>();
            }
        }

        public class SearchScrollRectAdapter : ScrollRectItemsAdapter8<PlayerSearchParams, SearchItemViewHolder>
        {
            /// <summary>
            /// Holds one size per item, each equal to the prefab's width when the list scrolls
            /// horizontally and to its height otherwise. GetItemHeight and GetItemWidth both read
            /// it.
            /// </summary>
            float[] _sizes;

            protected override float GetItemHeight(int index)
            {
                return _sizes[index];
            }

            protected override float GetItemWidth(int index)
            {
                return _sizes[index];
            }

            public override void ChangeItemCountTo(int itemsCount)
            {
                // Reallocated only when the count changes, then refilled in full, so every index
                // below itemsCount has a size before the base class resizes the list.
                if (_sizes == null || _sizes.Length != itemsCount)
                    _sizes = new float[itemsCount];

                if (_Params.scrollRect.horizontal)
                    for (int i = 0; i < itemsCount; i++)
                        _sizes[i] = _Params.Prefab.rect.width;
                else
                    for (int i = 0; i < itemsCount; i++)
                        _sizes[i] = _Params.Prefab.rect.height;

                base.ChangeItemCountTo(itemsCount);
            }

            protected override SearchItemViewHolder CreateViewsHolder(int itemIndex)
            {
                var instance = new SearchItemViewHolder();
                instance.Init(_Params.Prefab, itemIndex, true, true);

                return instance;
            }

            protected override void UpdateViewsHolder(SearchItemViewHolder newOrRecycled)
            {
                // itemIndex points into SearchConfig.Data, which PopulateFromInput filled in the
                // same order as the list.
                var record = _Params.Data[newOrRecycled.itemIndex];

                // Dispatches on the type's simple name, so a subclass of Player, Station or Fleet
                // with a different name reaches the default case and throws.
                switch (record.GetType().Name)
                {
                    case "Player":
                        var player = (Player)record;
                        newOrRecycled.Setup(player);
                        break;
                    case "Station":
                        var station = (Station)record;
                        newOrRecycled.Setup(station);
                        break;
                    case "Fleet":
                        var fleet = (Fleet)record;
                        newOrRecycled.Setup(fleet);
                        break;
                    default:
                        throw new InvalidCastException("Could not unbox search entry");
                }
            }
        }
    }
}
