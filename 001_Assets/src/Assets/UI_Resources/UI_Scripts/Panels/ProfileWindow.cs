using Assets.Code.Components.Interface;
using Prosper;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    /// <summary>
    /// Window around a player's profile: shows the player with the given id in its
    /// PlayerProfilePanel.
    /// </summary>
    public class ProfileWindow : ViewElementFade
    {
        public PlayerProfilePanel ProfilePanel;

        /// <summary>
        /// An unknown id shows Player.None, as PlayerManager.Number gives it.
        /// </summary>
        public void Setup(short playerId)
        {
            ProfilePanel.DisplayPlayer(PlayerManager.Number(playerId));
        }
    }
}
