/*
 * Shows an end-user license agreement and forwards the player's choice. Setup stores the agreement
 * id and text. Accepting sends that id to WebCoreService, and declining logs out. While the
 * presenter is enabled, the EulaAccepted event opens the server list panel.
 */
using Assets.Code.Components.Interface;
using Assets.UI_Resources.UI_Scripts;
using Assets.UI_Resources.UI_Scripts.Panels;
using Starborne.Client.Assets.Code.WebCore;
using TMPro;

namespace Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels
{
    public class EulaPanel : ViewElementFade
    {
        public TextMeshProUGUI EulaText;
    }

    public class EulaPanelPresenter : Presenter<EulaPanel>
    {
        private int _eulaId;

        private void OnEnable()
        {
            WebCoreService.EulaAccepted += WebCoreService_EulaAccepted;
        }

        private void OnDisable()
        {
            WebCoreService.EulaAccepted -= WebCoreService_EulaAccepted;
        }

        private void WebCoreService_EulaAccepted()
        {
            SingletonMonoBehaviour<UI_PanelManager>.Instance.ShowServerListPanel();
        }

        public void Setup(int eulaId, string eulaContent)
        {
            _eulaId = eulaId;

            View.EulaText.text = eulaContent;
        }

        public void AcceptEula()
        {
            // Sends the id stored by Setup, which is 0 if Setup has not run.
            SingletonMonoBehaviour<WebCoreService>.Instance.AcceptEula(_eulaId);
        }

        public void DeclineEula()
        {
            SingletonMonoBehaviour<WebCoreService>.Instance.Logout();
        }
    }
}
