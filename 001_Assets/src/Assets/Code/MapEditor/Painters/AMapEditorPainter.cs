/*
 * Base class for map editor views that each recolour one shared CellPainter grid by their own
 * rule. Subclasses choose the colour and hover values in DisplayMap, UpdateMap and Highlight, and
 * the float index fields are set in the Unity inspector. Each subclass's DisplayMap calls ClearMap
 * first, so a ClearMap override that resets extra state runs before a full repaint.
 */
using System.Collections.Generic;
using Assets.Code.Components.Renderers.CellColor;
using JetBrains.Annotations;
using Prosper;
using Starborne.Commons.Board.Galaxy;
using UnityEngine;

namespace Assets.Code.MapEditor.Painters
{
    public abstract class AMapEditorPainter : MonoBehaviour
    {
        #region properties

        [SerializeField, UsedImplicitly] protected CellPainter _sectorPainter;

        [SerializeField, UsedImplicitly] protected float _startingSystemPainterIndex;

        [SerializeField, UsedImplicitly] protected float _lowYieldPainterIndex;

        [SerializeField, UsedImplicitly] protected float _highYieldPainterIndex;

        [SerializeField, UsedImplicitly] protected float _anomalyYieldPainterIndex;

        [SerializeField, UsedImplicitly] protected float _startingLocationPainterIndex;

        [SerializeField, UsedImplicitly] protected float _npcLocationPainterIndex;

        [SerializeField, UsedImplicitly] protected float _specialNpcLocationPainterIndex;
        #endregion

        #region public API

        public abstract void DisplayMap(Map map);

        public abstract void UpdateMap(Map map, IEnumerable<HexIndex> area);

        public virtual void ClearMap()
        {
            _sectorPainter.ClearMap();
        }

        /// <summary>
        /// Writes one colour index and hover value to each listed hex. hoverIndex is narrowed to
        /// short, so values outside that range wrap. An empty array paints nothing.
        /// </summary>
        public void Paint(float colorIndex, int hoverIndex, params HexIndex[] area)
        {
            foreach (HexIndex a in area)
            {
                _sectorPainter.UpdateCellAt(a, (short)hoverIndex, colorIndex);
            }
        }

        public abstract void Highlight(ASystem system, Map map);

        #endregion
    }
}
