using Assets.Code.Components.Interface;

namespace Starborne.Client.Assets.UI_Resources.UI_Scripts.Widgets
{
    /// <summary>
    /// Map marker over a mission or event of the player; the display type picks its look.
    /// </summary>
    public class MissionWidget : ViewElement
    {
        public enum DisplayTypes
        {
            Undefined,
            Offense,
            Defense,
            Industrial,
            Recon,
            FleetEvent,
            StarEvent
        }

        public DisplayTypes DisplayType;

        private MissionWidgetPresenter _presenter;
        public MissionWidgetPresenter Presenter => _presenter ??= GetComponent<MissionWidgetPresenter>();
    }
}
