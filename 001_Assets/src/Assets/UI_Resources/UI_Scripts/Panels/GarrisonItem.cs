/*
 * Shows one garrison unit stack as a list row with its class name, count and ship artwork, and
 * swaps the parent GarrisonPanel's stats text while the pointer hovers over the row. Setup caches
 * the unit, and GetStatString reads it later on hover, so Setup must run before the row can be
 * hovered. Panel is assigned by GarrisonPanel.CreateGarrisonItem, and both pointer handlers depend
 * on it.
 */
using Assets.Code.Components.Interface;
using Prosper;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class GarrisonItem : ViewElement, IPointerEnterHandler, IPointerExitHandler
    {
        [Header("UI Elements")]
        public TextMeshProUGUI Text;
        public TextMeshProUGUI CountLabel;
        public TextMeshProUGUI GarrisonTermLabel;
        public Toggle Toggle;
        public Image ShipTypeIcon;

        private Unit _garrison;

        [HideInNormalInspector]
        public GarrisonPanel Panel;

        public void Setup(Unit garrison)
        {
            _garrison = garrison;

            Toggle.isOn = false;

            var isOutOfSupply = _garrison.Station.IsOutOfSupply;

            var st = Prosper.Localization.Localize.ShipClass(_garrison.Type);

            // The class name is wrapped in red rich-text tags only when the garrison's station is
            // out of supply; otherwise both tags are empty strings.
            Text.text = (isOutOfSupply ? "<color=red>" : string.Empty) + st.ClassName + (isOutOfSupply ? "</color>" : string.Empty);
            CountLabel.text = _garrison.Count.ToString();
            GarrisonTermLabel.text = "global_garrison".Loc();

            // A transparent sprite is assigned first, so the icon stays blank rather than showing
            // a stale sprite until the artwork callback assigns the new one.
            ShipTypeIcon.sprite = UIImageHandler.Instance.GenericTransparentSprite;

            UIImageHandler.Instance.GetShipArtwork(_garrison.Type, sprite => ShipTypeIcon.sprite = sprite);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // Hovering hides the panel-wide totals and shows this unit's stats in their place;
            // OnPointerExit reverses both changes.
            Panel.TotalGarrisonStatsLabel.gameObject.SetActive(false);
            Panel.HoveredGarrisonStatsLabel.gameObject.SetActive(true);
            Panel.HoveredGarrisonStatsLabel.text = GetStatString();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            Panel.TotalGarrisonStatsLabel.gameObject.SetActive(true);
            Panel.HoveredGarrisonStatsLabel.gameObject.SetActive(false);
        }

        private string GetStatString()
        {
            var format = "{0}: {1}";
            var sb = new StringBuilder();

            var defName = Prosper.Localization.Localize.GetAttributeName(Attrib.DefenseFirepower);
            var bmbName = Prosper.Localization.Localize.GetAttributeName(Attrib.BombardmentFirepower);
            var capName = Prosper.Localization.Localize.GetAttributeName(Attrib.CapitalFirepower);
            var supName = Prosper.Localization.Localize.GetAttributeName(Attrib.SuppressionFirepower);

            // Converts the penalty into the share that is kept: a penalty of 0.25 gives 0.75,
            // which the "P" format prints as a percentage.
            var masteryPenalty = 1 - _garrison.GarrisonDefensePenalty;

            var st = Prosper.Localization.Localize.ShipClass(_garrison.Type);


            sb.AppendLine(string.Format("{0}x {1} Stats", _garrison.Count, st.ClassName));
            sb.AppendLine(string.Format("({0} {1} penalty):", masteryPenalty.ToString("P"), "global_garrison".Loc()));

            // Only positive firepower values get a line, so a unit with zero bombardment firepower
            // lists no bombardment row.
            if (_garrison.DefenseFirepower > 0)
            {
                sb.AppendLine(string.Format(format, defName, _garrison.DefenseFirepower));
            }

            if (_garrison.BombardmentFirepower > 0)
            {
                sb.AppendLine(string.Format(format, bmbName, _garrison.BombardmentFirepower));
            }

            if (_garrison.CapitalFirepower > 0)
            {
                sb.AppendLine(string.Format(format, capName, _garrison.CapitalFirepower));
            }

            if (_garrison.SuppressionFirepower > 0)
            {
                sb.AppendLine(string.Format(format, supName, _garrison.SuppressionFirepower));
            }

            return sb.ToString();
        }
    }
}
