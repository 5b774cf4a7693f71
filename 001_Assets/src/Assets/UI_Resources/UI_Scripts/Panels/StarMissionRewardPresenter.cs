/*
 * Fills a StarMissionRewardPanel from a reward notification, and marks that notification as read
 * when the player confirms. Setup writes fixed heading text and names where the ships will return.
 * It then builds one rich-text line of resource icons and amounts. OnOkClicked only marks a
 * notification that an earlier Setup call stored.
 */
using System.Text;
using Prosper.Board;
using Prosper.ClientModel;
using Prosper.ClientObjects.Notifications;

namespace Assets.UI_Resources.UI_Scripts.Panels {
    public class StarMissionRewardPresenter : Presenter<StarMissionRewardPanel> {
        StarMissionRewardReceived _attachedNotification;
        public void Setup(StarMissionRewardReceived notification) {
            _attachedNotification = notification;
            View.NameLabel.text = "Star Harvesting Completed";
            View.DescriptionLabel.text = "Your industrial ships have finished their star harvesting operation.";
            View.RewardHeaderLabel.text = "Rewards";

            var cell = Cell.At(notification.ReturningTo);
            var station = cell.Station;
            // Uses the station's name if the cell the ships return to has a station, and otherwise
            // the ReturningTo value's own text.
            var returningTo = station != null ? station.Name : notification.ReturningTo.ToString();

            var sb = new StringBuilder();
            sb.AppendLine(string.Format("The following resources will be deposited at '{0}' when your ships return.", returningTo));
            sb.AppendLine();

            // Only positive gains are shown, and only gas and crystals get a leading tab. For
            // example, with 0 metals and 50 gas the line starts with a tab before "+50".
            if (notification.MetalsGained > 0) {
                sb.Append("<sprite=\"ResIcons\" name=\"Metal\"> +" + notification.MetalsGained);
            }
            if (notification.GasGained > 0) {
                sb.Append("\t<sprite=\"ResIcons\" name=\"Gas\"> +" + notification.GasGained);
            }
            if (notification.CrystalsGained > 0) {
                sb.Append("\t<sprite=\"ResIcons\" name=\"Crystal\"> +" + notification.CrystalsGained);
            }
            sb.AppendLine();

            View.ResourcesLabel.text = sb.ToString();
        }

        public void OnOkClicked() {
            // Guards against OK being clicked before any Setup call stored a notification.
            if (_attachedNotification != null) {
                NotificationRelay.MarkAsRead(_attachedNotification);
            }
        }
    }
}
