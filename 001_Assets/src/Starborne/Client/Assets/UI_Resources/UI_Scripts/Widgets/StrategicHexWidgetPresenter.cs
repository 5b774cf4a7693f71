using Assets.UI_Resources.UI_Scripts.Panels;
using Prosper;
using Prosper.Board;

namespace Starborne.Client.Assets.UI_Resources.UI_Scripts.Widgets
{
    /// <summary>
    /// Fills a strategic hex marker from its cell: the owner's name, empty while nobody holds it.
    /// </summary>
    public class StrategicHexWidgetPresenter : Presenter<StrategicHexWidget>
    {
        public HexIndex Position { get; private set; }

        public void Setup(HexIndex cellPos)
        {
            Position = cellPos;

            var owner = Cell.At(cellPos).Owner;
            if (View.OwnerLabel) View.OwnerLabel.text = owner == null || owner == Player.None ? string.Empty : owner.Name;
        }
    }
}
