/*
 * Lets an AllianceInvitationManager reach the invitation handler, which ClientServices resolves on
 * each Instance access.
 */
using Starborne.Client.Handlers;

namespace Prosper.Managers
{
    public static class AllianceInvitationExtensions
    {
        public static AllianceInvitationHandler GetHandler(this AllianceInvitationManager manager)
        {
            return AllianceInvitationHandler.Instance;
        }
    }
}
