using ExitGames.Client.Photon;

namespace Starborne.Client.Assets.Code.Components.Network
{
    /// <summary>
    /// Handles the server's response to an operation.
    /// </summary>
    public delegate void OperationListener(OperationResponse response);
}
