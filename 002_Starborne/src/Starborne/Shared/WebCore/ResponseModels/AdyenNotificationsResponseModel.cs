/*
 * Wraps a collection of notification records so a response carries them under a single property.
 */
namespace Starborne.Shared.WebCore.ResponseModels
{
    #region Using Directives

    using System.Collections.Generic;

    #endregion Using Directives

    public class AdyenNotificationsResponseModel
    {
        public ICollection<AdyenNotificationResponseModel> Notifications { get; set; }
    }
}
