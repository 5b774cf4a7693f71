/*
 * Lets an AllianceManager reach the shared AllianceHandler through its static Instance.
 */
using Starborne.Client.Handlers;

namespace Prosper.Managers
{
    public static class AllianceHandlerExtensions
    {
        public static AllianceHandler GetHandler(this AllianceManager manager)
        {
            return AllianceHandler.Instance;
        }
    }
}
