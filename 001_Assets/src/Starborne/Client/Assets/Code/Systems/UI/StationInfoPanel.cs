/*
 * Shows the selected station's attributes as four text columns: name, base value, modifier and
 * final value. The columns are built in parallel StringBuilders so that row N lines up across all
 * four TextMeshPro fields. Setup re-reads the selection and rebuilds everything. It runs on stat
 * updates that include this station and on any card being added to or removed from a station.
 */
namespace Starborne.Client.Assets.Code.Systems.UI
{
    using System.Linq;
    using System.Text;
    using global::Assets.Code.Components.Interface;
    using global::Assets.UI_Resources.UI_Scripts.Handlers;
    using Handlers;
    using Prosper;
    using Prosper.Attributes;
    using Prosper.Attributes.Effects;
    using Prosper.Attributes.Cards;
    using Prosper.Entities.Stations;
    using Prosper.UI;
    using Sirenix.OdinInspector;
    using DravaRix.UnityExtensions;
    using TMPro;
    using UI;
    using UI_Resources.UI_Scripts.Utility;
    using UnityEngine;
    using UnityEngine.UI;

    public class StationInfoPanel : ViewElementFade
    {
        [Header("Station Info Panel")]
		public GameObject AttribDisplayGroupPrefab;

        public RectTransform AttribDisplayContainer;

        public TextMeshProUGUI Label;
        public TextMeshProUGUI Base;
        public TextMeshProUGUI Mod;
        public TextMeshProUGUI Final;
        
        public Color HeadingColor;

        /// <summary>
        /// These attributes are filtered out of every group before any rows are written.
        /// </summary>
        private readonly Attrib[] _attributesNotToDisplay =
        {
            Attrib.ReconDeployment,
            Attrib.OutpostSpawnDistanceMin,
            Attrib.OutpostSpawnDistanceMax
        };
        
        /// <summary>
        /// Set only by Setup. The stat-update handler compares incoming stations against it by Id,
        /// so Setup must have run before an update arrives.
        /// </summary>
        private Station _station;      
        private StringBuilder _labelBuilder;
        private StringBuilder _baseBuilder;
        private StringBuilder _modBuilder;
        private StringBuilder _finalBuilder;

        public override void OnEnable()
        {
            base.OnEnable();
            StationHandler.StationStatsUpdated += OnStationUpdated;
            StationHandler.StationCardRemoved += OnStationCardUpdated;
            StationHandler.StationCardAdded += OnStationCardUpdated;
        }

        public override void OnDisable()
        {
            StationHandler.StationStatsUpdated -= OnStationUpdated;
            StationHandler.StationCardRemoved -= OnStationCardUpdated;
            StationHandler.StationCardAdded -= OnStationCardUpdated;
        }

        /// <summary>
        /// Cards added to or removed from any station trigger a rebuild; the handler does not check
        /// which station changed.
        /// </summary>
        private void OnStationCardUpdated(Station station, AttachedCard attachedCard)
        {
            Setup();
        }

        /// <summary>
        /// Rebuilds only when the updated batch contains the displayed station.
        /// </summary>
        private void OnStationUpdated(Station[] stations)
        {
            if (stations.Any(x => x.Id == _station.Id))
            {
                Setup();
            }
        }

        /// <summary>
        /// Fresh builders are created on each call, so earlier text is discarded rather than
        /// appended to. The order of the SetAttributeGroup calls sets the top-to-bottom order of
        /// the groups.
        /// </summary>
        public void Setup()
        {
            _station = CellSelector.SelectedCell.Station;

            _labelBuilder = new StringBuilder();
            _baseBuilder = new StringBuilder();
            _modBuilder = new StringBuilder();
            _finalBuilder = new StringBuilder();

            SetAttributeGroup(GameAttributes.StationProductionAttribs());
            SetAttributeGroup(GameAttributes.StationInfluenceAttribs());
            SetAttributeGroup(GameAttributes.StationResistanceAttribs());
            SetAttributeGroup(GameAttributes.StationBuildingAttribs());
            SetAttributeGroup(GameAttributes.StationUnitGeneralAttribs());
            SetAttributeGroup(GameAttributes.StationFleetBonusAttribs(), EffectTarget.Owned);
            SetAttributeGroup(GameAttributes.StationReconaissanceAttribs());
            SetAttributeGroup(GameAttributes.StationOutpostAttribs());

            Label.text = _labelBuilder.ToString();
            Base.text = _baseBuilder.ToString();
            Mod.text = _modBuilder.ToString();
            Final.text = _finalBuilder.ToString();
        }

        /// <summary>
        /// Each column gets one heading line, one line per shown attribute and one blank line, in
        /// step. For example, a group of three attributes with one excluded adds four lines to
        /// every builder.
        /// </summary>
        private void SetAttributeGroup(AttribGroup group, EffectTarget targetType = EffectTarget.Self)
        {
            _labelBuilder.AppendLineWithColor(HeadingColor, group.ContainerName.ToUpper());
            _baseBuilder.AppendLineWithColor(HeadingColor, "BASE");
            _modBuilder.AppendLineWithColor(HeadingColor, "MODIFIER");
            _finalBuilder.AppendLineWithColor(HeadingColor, "FINAL");

            // GetBaseValues is indexed by attribute to get the unmodified value. The final column
            // applies the modifier from GetModifier to that value.
            var stats = _station.Stats as StationStats;
            var baseStats = stats.GetBaseValues();
            var attribsToShow = @group.Attributes.Where(x => !_attributesNotToDisplay.Contains(x)).ToArray();
            foreach (var attr in attribsToShow)
            {
                var mod = stats.GetModifier(attr);
                var effects = _station.GetEffects().Where(x => x.TargetAttribute == attr);
                var baseValue = baseStats[attr];
                var modValue = effects.Sum(x => x.Modifier);

                _labelBuilder.AppendLine(attr.GetAttributeTooltipString());
                _baseBuilder.AppendLine(attr.DisplayValue(baseValue));
                _modBuilder.AppendLine(mod.GetAttributeString(baseValue, attr.DisplayValueFormat()));
                _finalBuilder.AppendLine(attr.DisplayValue(mod.GetModified(baseValue)));
            }

            _labelBuilder.AppendLine(string.Empty);
            _baseBuilder.AppendLine(string.Empty);
            _modBuilder.AppendLine(string.Empty);
            _finalBuilder.AppendLine(string.Empty);
        }

        /// <summary>
        /// Effects are written only to the label and final columns, with empty lines in the other
        /// two to keep rows aligned. The heading lines are written before the null check, so with
        /// no station only the heading appears. Blockade-targeted effects are skipped.
        /// </summary>
        private void SetEffectsGroup()
        {
            _labelBuilder.AppendLineWithColor(HeadingColor, "BASELESS EFFECTS");
            _baseBuilder.AppendLineWithColor(HeadingColor, string.Empty);
            _modBuilder.AppendLineWithColor(HeadingColor, string.Empty);
            _finalBuilder.AppendLineWithColor(HeadingColor, "MODIFIER");

            if (_station == null)
                return;

            var groups = _station.GetEffects().GroupBy(e => e.Target);

            foreach (var group in groups)
            {
                foreach (var effect in group)
                {
                    if (effect.Target == EffectTarget.Blockade)
                        continue;

                    _labelBuilder.AppendLine(effect.DisplayName());
                    _baseBuilder.AppendLine(string.Empty);
                    _modBuilder.AppendLine(string.Empty);
                    _finalBuilder.AppendLine(effect.DisplayValue());
                }
            }
        }
    }
}
