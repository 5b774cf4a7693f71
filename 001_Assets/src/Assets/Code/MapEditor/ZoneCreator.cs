/*
 * Collects a name for a new starting zone and adds it to the map given to DisplayCreator, which
 * must be called before OK is pressed. An empty or duplicate name puts a message in the error
 * field and leaves the map unchanged. On success, listeners of ZoneCreated are notified.
 */
using System.Linq;
using Starborne.Commons.Board.Galaxy;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Code.MapEditor
{
    public class ZoneCreator : MonoBehaviour
    {
        public UnityEvent ZoneCreated;
        Map _currentMap;

        [SerializeField] InputField _name;
        [SerializeField] TMPro.TextMeshProUGUI _errorField;
        [SerializeField] Button _okButton, _cancelButton;

        void Awake()
        {
            _okButton.onClick.AddListener(OkButtonPressed);
            _cancelButton.onClick.AddListener(CancelButtonPressed);
        }

        public void DisplayCreator(Map map)
        {
            _currentMap = map;
            _errorField.text = string.Empty;
            _name.text = string.Empty;
        }

        void OkButtonPressed()
        {
            string name = _name.text;

            if (name.Length == 0)
            {
                _errorField.text = "Zones need names...";
                return;
            }

            // The name check is exact and case-sensitive, so "Alpha" and "alpha" can both exist.
            if (_currentMap.Zones.Any(z => z.Name.Equals(name)))
            {
                _errorField.text = "A Zone with that name already exists...";
                return;
            }

            var zone = new StartingZone() { Name = name };
            _currentMap.AddZone(zone);
            
            // The panel stays open here; ZoneViewer's handler rebuilds the list, and its Clear
            // hides this panel.
            ZoneCreated.Invoke();
        }

        public void CancelButtonPressed()
        {
            gameObject.SetActive(false);
        }
    }
}
