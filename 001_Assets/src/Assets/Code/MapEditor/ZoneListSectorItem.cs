/*
 * Row for a single sector inside a zone's list, showing its name, system count and ID. The move
 * buttons shift both the visible row and the sector's order in the zone, then signal a map change.
 * Remove deletes the sector from the zone and asks the sector editor to rebuild the zone lists.
 * The sector button selects the sector in the map view.
 */
using System.Linq;
using Assets.Code.MapEditor.Utilities;
using Starborne.Commons.Board.Galaxy;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.MapEditor
{
    public class ZoneListSectorItem : MonoBehaviour
    {
        StartingZone _zone;
        StartingSector _sector;
        
        [SerializeField] TMPro.TextMeshProUGUI _name, _systemCount, _id;
        [SerializeField] Button _moveUp, _moveDown;
        [SerializeField] Button _removeButton, _sectorButton;

        public void Display(StartingSector sector, StartingZone zone)
        {
            _sector = sector;
            _zone = zone;
            
            _name.text = sector.Name;
            _systemCount.text = sector.GetSystems().Count().ToString();
            _id.text = sector.ID.ToString();
        }

        void Awake()
        {
            _moveUp.onClick.AddListener(OnMoveUp);
            _moveDown.onClick.AddListener(OnMoveDown);
            _removeButton.onClick.AddListener(OnRemovePressed);
            _sectorButton.onClick.AddListener(OnSectorButtonPressed);
        }

        void OnMoveUp()
        {
            // The row's sibling position changes along with the zone's own order, so the on-screen
            // order follows the model order without a rebuild.
            transform.SetSiblingIndex(transform.GetSiblingIndex() - 1);
            _zone.MoveSectorUpInOrder(_sector.ID);
            MapHandler.MapChanged();
        }
        
        void OnMoveDown()
        {
            transform.SetSiblingIndex(transform.GetSiblingIndex() + 1);
            _zone.MoveSectorDownInOrder(_sector.ID);
            MapHandler.MapChanged();
        }

        void OnRemovePressed()
        {
            _zone.RemoveSector(_sector.ID);
            MapHandler.MapChanged();
            SectorEditor.Instance.RefreshZones();
        }

        void OnSectorButtonPressed()
        {
            SectorMapController.Instance.SelectSector(_sector);
        }
    }
}
