/*
 * Shows how many fleets are stationed at a cell. The local player's count comes first, and other
 * players' count follows in parentheses in a smaller font.
 */
using System.Linq;
using Prosper;
using Prosper.Board;
using TMPro;

namespace Assets.Code.Components.Interface
{
    public class ToolTipStationaryFleets : ViewElement
    {
        public TextMeshProUGUI NumberOfFleets;

        public void Setup(Cell cell)
        {
            var fleets = FleetManager.StationaryAt(cell.Position).ToList();
            var myFleetCount = fleets.Count(x => x.Owner == Player.Me);
            var othersFleetCount = fleets.Count(x => x.Owner != Player.Me);
            Setup(myFleetCount, othersFleetCount);
        }

        public void Setup(int myFleetCount, int othersFleetCount)
        {
            // The parenthesised count is 4 points smaller than the main text, for example 24
            // becomes 20.
            var subFontSize = NumberOfFleets.fontSize - 4;
            var str = "{0}";
            if(othersFleetCount > 0)
            {
                str += " <size={1}>({2})</size>";
            }
            // With 3 own fleets and 2 others at size 24 this gives "3 <size=20>(2)</size>". With
            // no other fleets the format has only {0}, so the extra arguments are ignored and the
            // text is just "3".
            var text = string.Format(str, myFleetCount, subFontSize, othersFleetCount);
            NumberOfFleets.text = text;
        }
    }
}
