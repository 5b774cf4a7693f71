using ExitGames.Client.Photon;

namespace Starborne.Client.Assets.Code.Components.Network
{
    /// <summary>
    /// Handles an event the server sends.
    /// </summary>
    public delegate void EventListener(EventData eventData);
}
