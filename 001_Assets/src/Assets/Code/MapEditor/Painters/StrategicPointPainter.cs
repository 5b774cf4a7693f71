/*
 * Marks strategic hexes with one public colour index and leaves every other cell at 0. It ignores
 * highlighting.
 */
using System.Collections.Generic;
using System.Linq;
using Prosper;
using Starborne.Commons.Board.Galaxy;

namespace Assets.Code.MapEditor.Painters
{
    public class StrategicPointPainter : AMapEditorPainter
    {
        public float StrategicPointColorIndex;

        #region public API

        public override void DisplayMap(Map map)
        {
            ClearMap();
            Paint(StrategicPointColorIndex, 0, map.GetStrategicHexes().Select(b => b.Position).ToArray());
        }

        public override void UpdateMap(Map map, IEnumerable<HexIndex> area)
        {
            // The area is materialised once because it is used twice: first every hex is reset to
            // 0, then the hexes whose content is a strategic hex are repainted.
            var T = area.ToArray();
            Paint(0, 0, T);
            Paint(StrategicPointColorIndex, 0, T.Where(h => map.GetContent(h) != null && map.GetContent(h).ContentType.IsStrategicHex).ToArray());
        }

        /// <summary>
        /// Unlike DisplayMap, this paints exactly the given hexes and never consults a map.
        /// </summary>
        public void PaintStrategicPoints(IEnumerable<HexIndex> area)
        {
            ClearMap();
            Paint(StrategicPointColorIndex, 0, area.ToArray());
        }

        #endregion

        public override void Highlight(ASystem system, Map map)
        {
            //do nothing
        }
    }
}
