/*
 * Adds station entries to a context menu only when the local player owns the station: a freight
 * transfer entry when it has freighter capacity, and a confirmed capital relocation when it is not
 * the capital and the empire has not relocated one before.
 */
using Assets.UI_Resources.UI_Scripts;
using Prosper.Entities.Stations;


public static class ContextHelper
{
    public static void GetContext(this Station station, ContextObject context)
    {
        if (station.Owner == Prosper.Player.Me)
        {
            if (station.FreighterCapacity > 0)
            {
                context.Add("Transfer resources", SingletonMonoBehaviour<UI_PanelManager>.Instance.ToggleFreightManagementPanel, station);
            }
            
            if (!station.IsCapital && !station.Empire.HasRelocatedCapital)
            {
                // The dialog is built only when the entry is chosen, and the capital change runs
                // only if the player confirms with Yes.
                context.Add("Change to Capital", () =>
                {
                    var dialog = SingletonMonoBehaviour<UI_PanelManager>.Instance.ToggleGenericDialog();

                    string message = $"Change Station to Capital Station \n\nThis will relocate your Empire's capital station from {station.Empire.Capital.Name} to {station.Name}." +
                                     " You can only do this once. Are you sure you want to proceed?";

                    dialog.Setup(message, "Yes", "No", () =>
                    {
                        Starborne.Client.Handlers.StationHandler.ChangeCapital(station);
                    }, null, true, true);
                });
            }
            
        }
    }
}
