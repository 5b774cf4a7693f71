/*
 * Singleton helper that lets other code highlight any set of hexes: Highlight clears the painter
 * and paints each given position with color index 1.
 */
using Prosper;
using Prosper.Board;
using Prosper.GamePieces.Structures;
using System.Collections.Generic;
using DG.Tweening;
using Prosper.Client.Handlers;
using Prosper.Entities.Stations;
using UnityEngine;

namespace Assets.Code.Components.Renderers.CellColor
{
    public class TutorialPainter : SingletonMonoBehaviour<TutorialPainter>
    {
        public CellPainter CellPainter;

        #region Unity Messages

        protected void OnEnable()
        {

        }

        // Hiding
        protected void OnDisable()
        {
        }

        #endregion

        private static void HighlightArea(HexIndex hex)
        {
        }

        public void Highlight(IEnumerable<HexIndex> area)
        {
            // Each call replaces the previous highlight rather than adding to it; an empty area
            // just leaves the map cleared.
            Clear();

            foreach (var position in area)
            {
                CellPainter.UpdateCellAt(position, colorIndex: 1);
            }
        }

        private void Clear()
        {
            CellPainter.ClearMap();
        }
    }
}
