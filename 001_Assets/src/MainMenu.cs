using Assets.UI_Resources.UI_Scripts;
using Starborne.Client.Assets.Code.WebCore;
using Starborne.WebCore.Common.ResponseModels;
using UnityEngine;

/// <summary>
/// Controller of the login scene: opens the login panel when the scene starts signed out and again
/// after logging out, opens the registration panel, and shows the menu buttons that go with the
/// server list once the list is read.
/// </summary>
public class MainMenu : SingletonMonoBehaviour<MainMenu>
{
    /// <summary>
    /// Buttons for a signed-in account on the server list, such as logging out.
    /// </summary>
    public GameObject[] ServerListPanelButtons = new GameObject[0];

    protected void OnEnable()
    {
        WebCoreService.ServerListReceived += OnServerListReceived;
        WebCoreService.LoggedOut += OnLoggedOut;
    }

    protected void OnDisable()
    {
        WebCoreService.ServerListReceived -= OnServerListReceived;
        WebCoreService.LoggedOut -= OnLoggedOut;
    }

    /// <summary>
    /// Coming back from the game still signed in (leaving it or logging out from its server), the
    /// server list is shown instead.
    /// </summary>
    protected void Start()
    {
        if (!SingletonMonoBehaviour<WebCoreService>.Instance.IsConnected)
            ShowLoginPanel();
        else
            SingletonMonoBehaviour<UI_PanelManager>.Instance.ShowServerListPanel();
    }

    public void OpenRegistrationPanel()
    {
        SingletonMonoBehaviour<UI_PanelManager>.Instance.ToggleRegistrationPanel();
    }

    public void SetupServerListPanelButtons()
    {
        SetServerListPanelButtons(true);
    }

    private void ShowLoginPanel()
    {
        SetServerListPanelButtons(false);
        SingletonMonoBehaviour<UI_PanelManager>.Instance.ToggleLoginPanel();
    }

    private void OnServerListReceived(WebCoreResponse<ServerListResponseModel> response)
    {
        SetupServerListPanelButtons();
    }

    private void OnLoggedOut()
    {
        ShowLoginPanel();
    }

    private void SetServerListPanelButtons(bool active)
    {
        foreach (var button in ServerListPanelButtons)
            button.SetActive(active);
    }
}
