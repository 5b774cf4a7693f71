/*
 * Holds the four text labels that StarMissionRewardPresenter fills in from a star harvesting
 * reward notification.
 */
using Assets.Code.Components.Interface;
using TMPro;

namespace Assets.UI_Resources.UI_Scripts.Panels {
    public class StarMissionRewardPanel : ViewElementFade {
        public TextMeshProUGUI NameLabel;
        public TextMeshProUGUI DescriptionLabel;
        public TextMeshProUGUI RewardHeaderLabel;
        public TextMeshProUGUI ResourcesLabel;
    }
}
