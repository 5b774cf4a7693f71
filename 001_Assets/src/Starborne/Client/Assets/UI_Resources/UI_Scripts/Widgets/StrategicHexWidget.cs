using Assets.Code.Components.Interface;
using TMPro;

namespace Starborne.Client.Assets.UI_Resources.UI_Scripts.Widgets
{
    /// <summary>
    /// Map marker over a strategic hex, naming who holds it.
    /// </summary>
    public class StrategicHexWidget : ViewElement
    {
        public TextMeshProUGUI OwnerLabel;

        private StrategicHexWidgetPresenter _presenter;
        public StrategicHexWidgetPresenter Presenter => _presenter ??= GetComponent<StrategicHexWidgetPresenter>();
    }
}
