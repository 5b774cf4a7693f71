/*
 * Shows one starting zone as a row with its ID, name and sector count, plus one child row per
 * sector built from the prefab passed to Display. Delete removes the zone from the map, signals
 * the change and destroys only this row without rebuilding the rest of the list. The centre button
 * moves the camera to the zone's centre hex.
 */
using Assets.Code.MapEditor.Utilities;
using UnityEngine;
using UnityEngine.UI;
using Starborne.Commons.Board.Galaxy;
using System.Linq;

namespace Assets.Code.MapEditor
{
    public class ZoneListItem : MonoBehaviour
    {
        Map _map;
        StartingZone _currentZone;

        [SerializeField] TMPro.TextMeshProUGUI _id, _name, _count;
        [SerializeField] GameObject _sectorListRoot;
        [SerializeField] RectTransform _sectorContainer;
        [SerializeField] Button _deleteButton, _goToCenterButton;

        void Awake()
        {
            _deleteButton.onClick.AddListener(OnDeletePressed);
            _goToCenterButton.onClick.AddListener(OnGoToCenterPressed);
        }

        public void Display(StartingZone zone, Map map, GameObject sectorItemPrefab)
        {
            _map = map;
            _currentZone = zone;
            
            _id.text = zone.ID.ToString();
            _name.text = zone.Name;
            _count.text = zone.GetSectors().Count().ToString();

            // Clearing first lets Display run again on the same row without duplicating sector
            // rows. Destroy takes effect at the end of the frame, so the old children still exist
            // until then.
            ClearContainer();
            foreach (var sector in zone.GetSectors())
            {
                var item = Instantiate(sectorItemPrefab);
                item.transform.SetParent(_sectorContainer, false);
                item.SetActive(true);
                var listItem = item.GetComponent<ZoneListSectorItem>();
                listItem.Display(sector, zone);
            }
        }

        void ClearContainer()
        {
            foreach (Transform child in _sectorContainer)
            {
                Destroy(child.gameObject);
            }
        }

        private void OnDeletePressed()
        {
            _map.RemoveZone(_currentZone);
            MapHandler.MapChanged();
            Destroy(gameObject);
        }

        private void OnGoToCenterPressed()
        {
            RtsCameraControl.Instance.GoToHex(_currentZone.Center);
        }
    }
}
