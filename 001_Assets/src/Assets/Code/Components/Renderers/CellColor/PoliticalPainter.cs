/*
 * Colors claimed hexes by their diplomatic relation to one alliance and highlights the alliance
 * under the pointer. A 2048-slot color lookup is indexed by alliance id, with slot 0 kept
 * transparent. PoliticalAlliancePainterColorsFromRelations fills that lookup from one alliance's
 * point of view and hands it to the ClaimPainter's political painter. OnHoverChanged takes that
 * point of view from the hovered claim's owner, or else from the local player's alliance, and
 * rebuilds only when the hovered alliance id changes. The two Activate methods switch which of
 * ClaimPainter's two alliance painters is shown.
 */
using System;
using Assets.Code.Components.Interface;
using Prosper;
using Prosper.Commons.Managers;
using Prosper.Entities.Alliances;
using Starborne.Commons.Entities.Detection;
using Prosper.Entities.Stations;
using Starborne.Client.Handlers;
using UnityEngine;

namespace Assets.Code.Components.Renderers.CellColor
{
    public class PoliticalPainter : SingletonSerializedMonoBehaviour<PoliticalPainter>
    {
        /// <summary>
        /// Fully transparent color, used for slot 0 and for alliances whose relation is unavailable
        /// or hidden.
        /// </summary>
        private readonly Color32 _defaultColor32 = new Color32(0, 0, 0, 0);
        /// <summary>
        /// One entry per alliance id; the loops index it up to _maxAllianceIds, so its length must
        /// stay equal to that constant.
        /// </summary>
        private readonly Color32[] _politicalAlliancePainterColors = new Color32[2048];
        /// <summary>
        /// Alliance id of the last hovered owner, or -1 for an owner without alliance. Because it
        /// starts at -1, a first hover over an unallied owner triggers no rebuild.
        /// </summary>
        private int _currentHoverId = -1;
        private const int _maxAllianceIds = 2048;

        #region UnityMessages

        protected void OnEnable()
        {
            // The tactical alliance colors are the view shown whenever this component becomes
            // enabled.
            ActivateAllianceColorPainter();
            AllianceHandler.AllianceRelationChanged += OnAllianceRelationChanged;
            MoveOnBoardPointer.Instance.OnChangeSnappedHexEvent += OnHoverChanged;

        }

        protected void OnDisable()
        {
            AllianceHandler.AllianceRelationChanged -= OnAllianceRelationChanged;
            MoveOnBoardPointer.Instance.OnChangeSnappedHexEvent -= OnHoverChanged;
        }

        #endregion

        public void ActivateRivalryPainter()
        {
            // Turns the political painter on with state value 1 and the tactical painter off;
            // ActivateAllianceColorPainter does the reverse.
            SingletonSerializedMonoBehaviour<ClaimPainter>.Instance.PoliticalAlliancePainter.GetComponent<StateActivatorMaterial>().Activate(true, new DiplayStateActivationConfig.ActivationConfig
                {
                    StateValue = 1f,
                }, false);
            SingletonSerializedMonoBehaviour<ClaimPainter>.Instance.TacticalAlliancePainter.GetComponent<StateActivatorMaterial>().Activate(false, new DiplayStateActivationConfig.ActivationConfig(), true);
        }

        public void ActivateAllianceColorPainter()
        {
            SingletonSerializedMonoBehaviour<ClaimPainter>.Instance.TacticalAlliancePainter.GetComponent<StateActivatorMaterial>().Activate(true, new DiplayStateActivationConfig.ActivationConfig
                {
                    StateValue = 1f,
                }, false);
            SingletonSerializedMonoBehaviour<ClaimPainter>.Instance.PoliticalAlliancePainter.GetComponent<StateActivatorMaterial>().Activate(false, new DiplayStateActivationConfig.ActivationConfig(), true);
        }

        private void OnHoverChanged(HexIndex hexIndex)
        {
            // A player with no alliance sees every alliance slot in the neutral color, with slot 0
            // still transparent. In that case the hovered hex is not consulted and _currentHoverId
            // is left unchanged.
            if (Player.Me.Alliance() == null)
            {
                _politicalAlliancePainterColors[0] = _defaultColor32;
                for (int i = 1; i < _maxAllianceIds; i++)
                {
                    _politicalAlliancePainterColors[i] = MapWidgetGenerator.Instance.StrategicHexNeutralColor.Color;
                }
                SingletonSerializedMonoBehaviour<ClaimPainter>.Instance.PoliticalAlliancePainter.SetColorLookup(_politicalAlliancePainterColors, 1);
                return;
            }

            var claim = ClaimManager.At(hexIndex);
            var owner = claim.Owner();
            // Owners without an alliance map to -1, the same value the field starts with.
            int ownerAllianceId = owner.Alliance() != null ? owner.Alliance().Id : -1;

            // Rebuilding the 2048-slot table is skipped while the pointer stays over claims of the
            // same alliance.
            if (_currentHoverId != ownerAllianceId)
            {
                _currentHoverId = ownerAllianceId;

                if (owner == Player.None || owner.Alliance() == null)
                {

                    // Admins keep the previous table; other players see relations from their own
                    // alliance's point of view.
                    if (!Player.Me.IsAdmin)
                    {
                        var alliance = Player.Me.Alliance();
                        PoliticalAlliancePainterColorsFromRelations(alliance);
                    }
            
                    // Id 0 is the transparent slot, so highlighting it makes no alliance stand
                    // out.
                    SingletonSerializedMonoBehaviour<ClaimPainter>.Instance.PoliticalAlliancePainter.Highlight(new[] { 0 });
                    SingletonSerializedMonoBehaviour<ClaimPainter>.Instance.TacticalAlliancePainter.Highlight(new[] { 0 });
                }
                else
                {
                    var alliance = owner.Alliance();
                    PoliticalAlliancePainterColorsFromRelations(alliance);
                    if (alliance != null)
                    {
                        // Both painters highlight the hovered alliance's id, which is also its
                        // slot in the lookup.
                        SingletonSerializedMonoBehaviour<ClaimPainter>.Instance.PoliticalAlliancePainter.Highlight(new[] {alliance.Id});
                        SingletonSerializedMonoBehaviour<ClaimPainter>.Instance.TacticalAlliancePainter.Highlight(new[] {alliance.Id});
                    }
                }
            }
        }

        private void PoliticalAlliancePainterColorsFromRelations(Alliance alliance)
        {
            // Example: viewed from alliance 5, slot 5 gets the allied color, a rival of alliance 5
            // gets the rival color, a confederation member also gets the allied color, and slot 0
            // stays transparent.
            SingletonSerializedMonoBehaviour<ClaimPainter>.Instance.PoliticalAlliancePainter.SetCount(_maxAllianceIds);

            _politicalAlliancePainterColors[0] = _defaultColor32;

            for (int i = 1; i < _maxAllianceIds; i++)
            {
                if (alliance.Id == i)
                {
                    _politicalAlliancePainterColors[i] = MapWidgetGenerator.Instance.StrategicHexAlliedColor.Color;
                    continue;
                }

                // Each id is resolved to an alliance and classified by its relation to the viewing
                // alliance.
                var otherAlliance = AllianceHandler.Instance.Get(i);
                switch (alliance.GetRelationWith(otherAlliance))
                {
                    case AllianceRelationType.Neutral:
                        _politicalAlliancePainterColors[i] = MapWidgetGenerator.Instance.StrategicHexNeutralColor.Color;
                        break;
                    // Unavailable and Hidden relations reset that slot to the transparent default.
                    case AllianceRelationType.Unavailable:
                    case AllianceRelationType.Hidden:
                        _politicalAlliancePainterColors[i] = _defaultColor32;
                        break;
                    case AllianceRelationType.Rival:
                        _politicalAlliancePainterColors[i] = MapWidgetGenerator.Instance.StrategicHexRivalColor.Color;
                        break;
                    case AllianceRelationType.Confederation:
                        _politicalAlliancePainterColors[i] = MapWidgetGenerator.Instance.StrategicHexAlliedColor.Color;
                        break;
                    default:
                        // A relation type not listed here aborts the rebuild before the lookup is
                        // sent to the painter.
                        throw new ArgumentOutOfRangeException();
                }
            }

            SingletonSerializedMonoBehaviour<ClaimPainter>.Instance.PoliticalAlliancePainter.SetColorLookup(_politicalAlliancePainterColors, 1);
        }

        private void OnAllianceRelationChanged(Alliance alliance, Alliance otherAlliance)
        {
            // Rebuilds when the changed alliance is the hovered one, or when no allied owner is
            // hovered and the changed alliance is the local player's; && binds tighter than ||
            // here.
            if (alliance.Id == _currentHoverId || _currentHoverId == -1 && alliance == Player.Me.Alliance())
            {   
                PoliticalAlliancePainterColorsFromRelations(alliance);
            }
        }

    }
}
