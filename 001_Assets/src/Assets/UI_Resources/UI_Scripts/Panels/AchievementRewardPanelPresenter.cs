/*
 * Connects the achievement panel to claiming a reward. Setup clears and redraws the view for an
 * achievement and stores the cache slot and an optional notification. OnOkPressed sends the claim
 * operation for that slot, marks the notification as read, and then closes the view. A slot of -1
 * means the panel is display-only: nothing is sent and the notification is left unread.
 */
using Prosper;
using Prosper.Attributes.Cards;
using Prosper.ClientModel;
using Prosper.ClientObjects.Notifications;
using Starborne.Achievements;
using Starborne.Commons.Networking;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class AchievementRewardPanelPresenter : MonoBehaviour
    {
        #region Private Fields

        private AchievementRewardPanel _view;
        private int _cacheClaimId;
        private PersistentNotification _attachedNotification;

        #endregion Private Fields


        #region Public Properties

        /// <summary>
        /// The view is fetched lazily from the same GameObject and cached on first access.
        /// </summary>
        public AchievementRewardPanel View
        {
            get
            {
                if (_view == null)
                {
                    _view = GetComponent<AchievementRewardPanel>();
                }

                return _view;
            }
        }

        #endregion Public Properties


        #region Public Methods

        public void Setup(short achievementId, int cacheSlot, PersistentNotification attachedNotification = null)
        {
            View.Clear();

            Achievement a = AchievementProperties.GetAchievementWithId(achievementId);
            View.Display(a);
            _cacheClaimId = cacheSlot;

            _attachedNotification = attachedNotification;
        }

        public void OnOkPressed()
        {
            if(_cacheClaimId != -1)
            {
                NetworkRelay.SendOperation(OperationCode.AchievementCacheClaim, new ParameterPair(ParameterCode.CacheClaimSlot, _cacheClaimId));

                if(_attachedNotification != null)
                {
                    NotificationRelay.MarkAsRead(_attachedNotification);
                }
            }

            // This uses the _view field directly, so it relies on the field having been filled
            // through View, which Setup does.
            _view.OnToggle(false);
        }
        #endregion Public Methods
    }
}
