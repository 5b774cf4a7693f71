/*
 * Holds the text fields and hover tooltips of a station resource panel: resource cap, labor, and
 * stored and hourly amounts of metals, gas and crystals. The serialized presenter writes them, and
 * it null-checks the per-hour and total labor fields, so those fields may stay unassigned.
 */
using Assets.Code.Components.Interface;
using Prosper;
using TMPro;
using UnityEngine;
using Assets.UI_Resources.UI_Scripts;
using Prosper.UI;
using Prosper.Board;
using Starborne.GameRules.Structures;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class StationResourceProductionPanel : ViewElement
    {
        [SerializeField]
        private StationResourceProductionPresenter _presenter;

        [Header("UI Elements")]
        public TextMeshProUGUI ResourceCap;

        public TextMeshProUGUI Labor;
        public TextMeshProUGUI TotalLabor;
        public HoverTooltip LaborTooltip;

        public TextMeshProUGUI Metals;
        public TextMeshProUGUI MetalsPerHour;
        public HoverTooltip MetalTooltip;

        public TextMeshProUGUI Gas;
        public TextMeshProUGUI GasPerHour;
        public HoverTooltip GasTooltip;

        public TextMeshProUGUI Crystals;
        public TextMeshProUGUI CrystalsPerHour;
        public HoverTooltip CrystalTooltip;
    }
}
