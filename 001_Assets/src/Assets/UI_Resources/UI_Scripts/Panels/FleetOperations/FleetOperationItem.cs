/*
 * Represents one selectable operation in the fleet operations panel. Setup stores the operation
 * type and its reason lines and picks an icon from UIImageHandler. A click raises the static
 * FleetOperationToggled event, carrying the type when the toggle is on and NoOp when it is off.
 * Hovering cross-fades the panel's InfoLabel to the operation name plus its reasons, and leaving
 * fades the label out and clears it. GetOpTypeDesription maps each movement type to a fixed
 * English label, folding every return-style movement into "Return".
 */
using Starborne.Commons.Events;
using Assets.Code.Components.Interface;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using TMPro;

namespace Assets.UI_Resources.UI_Scripts.Panels.FleetOperations
{
    public class FleetOperationItem : ViewElement, IPointerEnterHandler, IPointerExitHandler
    {
        /// <summary>
        /// The event is static, so each subscriber hears clicks from every item.
        /// </summary>
        public static event System.Action<MovementType> FleetOperationToggled;
        
        public Image OperationIcon;
        public ToggleCustom Toggle;
        
        private MovementType _operationType;
        private string[] _details;

        /// <summary>
        /// FleetOperationPanel.CreateOperationItem sets this field, and the hover handlers rely on
        /// it.
        /// </summary>
        [HideInNormalInspector]
        public FleetOperationPanel Panel;

        /// <summary>
        /// These names are fixed English strings, unlike the localized reason lines.
        /// </summary>
        private const string _deployementOpText      = "Deploy";
        private const string _assaultOpText          = "Assault";
        private const string _raidOpText             = "Raid";
        private const string _reconOpText            = "Recon";
        private const string _buildOutpostOpText     = "Build Outpost";
        private const string _buildStationOpText     = "Build Station";
        private const string _upgradeOutpostOpText   = "Upgrade Outpost";
        private const string _scanOpText             = "Scan";
        private const string _eventOpText            = "Events";
        private const string _freightOpText          = "Freight";
        private const string _tradeOpText            = "Trade";
        private const string _returnOpText           = "Return";
        private const string _unknownOpText          = "Unknown";

        public void Setup(MovementType operationType, params string[] details)
        {
            _operationType = operationType;
            _details = details;
            OperationIcon.sprite = SingletonSerializedMonoBehaviour<UIImageHandler>.Instance.GetOperationSprite(_operationType);            
        }

        public void OnClicked()
        {
            var type = MovementType.NoOp;
            // If the toggle reads off when this runs, listeners get NoOp instead of the item's
            // type.
            if(Toggle.isOn)
                type = _operationType;

            FleetOperationToggled?.Invoke(type);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            var errorString = GetDetailsIfAny();
            // Killing the running tweens stops an earlier exit fade from finishing and blanking
            // the text that is set here.
            Panel.InfoLabel.DOKill();
            // The label fades out over 0.2s, its text is swapped while it is invisible, and it
            // fades back in over 0.2s.
            Panel.InfoLabel.DOFade(0f, 0.2f).OnComplete(() => 
            {                
                // The name goes through Primary(), and the reason lines follow, each already
                // starting with a newline.
                Panel.InfoLabel.text = GetOpTypeDesription(_operationType)
                .Primary() + errorString;
                Panel.InfoLabel.DOFade(1f, 0.2f);
            });
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            Panel.InfoLabel.DOKill();
            // The exit fade is slower, at 1s, and the text is cleared only once that fade
            // completes.
            Panel.InfoLabel.DOFade(0, 1f).OnComplete(() => Panel.InfoLabel.text = string.Empty);
        }

        public string GetDetailsIfAny()
        {
            var s = string.Empty;
            if (_details != null)
            foreach(var detail in _details)
            {
                // Example: the details {"Scan", "", "No scouts"} give "\nScan\n\nNo scouts". Null
                // details give an empty string.
                s += "\n" + detail;
            }

            return s;
        }

        public static string GetOpTypeDesription(MovementType operationType)
        {
            return GetInfoText(operationType);
        }

        private static string GetInfoText(MovementType operationType)
        {
            switch (operationType)
            {
                case MovementType.Deployment:   return _deployementOpText;   
                case MovementType.Assault:      return _assaultOpText;      
                case MovementType.Raid:         return _raidOpText;
                case MovementType.Recon:        return _reconOpText;        
                case MovementType.BuildOutpost: return _buildOutpostOpText;
                case MovementType.BuildStation: return _buildStationOpText;
                case MovementType.UpgradeOutpost: return _upgradeOutpostOpText;
                case MovementType.Scan:         return _scanOpText;
                case MovementType.CompleteEvent: return _eventOpText;
                case MovementType.Freight:      return _freightOpText;
                case MovementType.Trade:        return _tradeOpText;
                case MovementType.ReturnFromAttack:
                case MovementType.FromAttackedOutpost:
                case MovementType.ReturnFromBuildOutpost:
                case MovementType.FromConflict:
                case MovementType.FromCounterAssault:
                case MovementType.Return:
                case MovementType.ReturnFromFreight:
                case MovementType.FromOutpostAssistance:
                case MovementType.FromSpawn:
                case MovementType.ReturnFromTrade:
                case MovementType.FromSiege:
                case MovementType.FromVictory:
                case MovementType.ReturnFromRaid:
                case MovementType.ReturnFromUpgradeOutpost: return _returnOpText;
                // NoOp and every type not listed above fall through to "Unknown".
                default:                         return _unknownOpText;
            }
        }
    }
}
