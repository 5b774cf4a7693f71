/*
 * Lists every zone of a map and hosts the zone creator panel. Display tears down the existing
 * rows, hides the creator and builds one ZoneListItem per zone, handing each the sector row
 * prefab. Adding a zone opens the creator on the current map. When the creator reports success,
 * the change is signalled and the whole list is rebuilt, which also hides the creator.
 */
using Assets.Code.MapEditor.Utilities;
using Starborne.Commons.Board.Galaxy;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.MapEditor
{
    public class ZoneViewer : MonoBehaviour
    {
        Map _map;

        [SerializeField] ZoneCreator _creator;
        [SerializeField] GameObject _zoneListItemPrefab, _sectorListItemPrefab;
        [SerializeField] RectTransform _container;
        [SerializeField] Button _addZoneButton;

        void Awake()
        {
            _creator.ZoneCreated.AddListener(OnZoneCreated);
            _addZoneButton.onClick.AddListener(OnAddZonePressed);
        }
        
        public void Display(Map map)
        {
            // Clear runs before _map is replaced, so rows from the previous map are removed before
            // new ones are added.
            Clear();
            _map = map;

            foreach (var zone in _map.Zones)
            {
                AddZoneListItem(zone);
            }
        }

        public void Clear()
        {
            foreach (Transform child in _container)
            {
                Destroy(child.gameObject);
            }

            _creator.gameObject.SetActive(false);
        }

        void AddZoneListItem(StartingZone zone)
        {
            var item = Instantiate(_zoneListItemPrefab);
            item.transform.SetParent(_container, false);
            item.SetActive(true);
            var listItem = item.GetComponent<ZoneListItem>();
            listItem.Display(zone, _map, _sectorListItemPrefab);
        }

        void OnAddZonePressed()
        {
            _creator.gameObject.SetActive(true);
            _creator.DisplayCreator(_map);
        }

        void OnZoneCreated()
        {
            MapHandler.MapChanged();
            Display(_map);
        }
    }
}
