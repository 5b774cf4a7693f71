using Assets.UI_Resources.UI_Scripts.Panels;
using Prosper;
using Prosper.Board;
using Prosper.GameEvents;

namespace Starborne.Client.Assets.UI_Resources.UI_Scripts.Widgets
{
    /// <summary>
    /// Ties a mission marker to the player's event on its cell.
    /// </summary>
    public class MissionWidgetPresenter : Presenter<MissionWidget>
    {
        public GameEvent GameEvent { get; private set; }

        public void Setup(HexIndex cellPos)
        {
            GameEvent = Cell.At(cellPos).EventFor(Player.Me);
        }
    }
}
