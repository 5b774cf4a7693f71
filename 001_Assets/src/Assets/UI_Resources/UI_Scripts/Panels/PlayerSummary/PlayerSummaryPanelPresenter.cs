/*
 * Keeps the player summary panel in step with the local player. Avatar and name are rebound
 * whenever the player instance changes, init completes, or the local player's avatar is updated.
 * Every frame, the level label, XP fill bar and level tooltip are rewritten from the empire. Level
 * data always comes from Player.Me rather than the bound player, and the level parts are left
 * unchanged while the empire is null.
 */
using Assets.Code.GameStateManagement;
using Assets.UI_Resources.UI_Scripts.Text;
using Prosper;
using Prosper.Entities.Empires;
using DravaRix;
using Starborne.Client.Handlers;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts.Panels.PlayerSummary
{
    public class PlayerSummaryPanelPresenter : Assets.UI_Resources.UI_Scripts.Panels.Presenter<PlayerSummaryPanel>
    {
        private Player _player;

        protected void OnEnable()
        {
            // The compiler picks the Setup overload that matches each event's delegate type, and
            // OnDisable removes the same ones.
            PlayerHandler.PlayerInstanceChanged += Setup;
            PlayerHandler.PlayerAvatarUpdated += OnPlayerAvatarUpdated;
            GameStateManager.InitComplete += Setup;
        }

        protected void OnDisable()
        {
            PlayerHandler.PlayerInstanceChanged -= Setup;
            PlayerHandler.PlayerAvatarUpdated -= OnPlayerAvatarUpdated;
            GameStateManager.InitComplete -= Setup;
        }

        protected void Update()
        {
            UpdateLevelBar();
        }

        private void Setup()
        {
            // Events without a player argument fall back to the local player.
            Setup(Player.Me);
        }

        private void Setup(Player player)
        {
            _player = player;

            View.AvatarImage.Setup(_player.AvatarImageId);

            UI_TMPLinkHelper.SetPlayerLink(View.PlayerNameLabel, player.Name);

            var empire = Player.Me.Empire;
            // The avatar and name are set before this check, so they appear even before an empire
            // exists.
            if (empire == null) return;

            View.LevelTooltip.ToolTipText = TooltipContent();
            // The tooltip is filled now, and Updater lets it recompute the text itself.
            View.LevelTooltip.Updater += TooltipContent;
        }


        private void OnPlayerAvatarUpdated(Player player)
        {
            // Avatar updates for other players are ignored.
            if (player != PlayerManager.Me)
                return;
            Setup(player);
        }

        private void UpdateLevelBar()
        {
            var empire = Player.Me.Empire;
            if (empire == null) return;

            View.LevelLabel.text = "Level " + empire.Level;
            // The value is assigned directly to fillAmount, which takes a 0 to 1 fraction.
            View.FillBarImage.fillAmount = (float)empire.PercentageCompletedForNextLevel;
            View.LevelTooltip.ToolTipText = TooltipContent();

        }

        private string TooltipContent()
        {
            var empire = Player.Me.Empire;
            if (empire == null) return string.Empty;

            var estimatedTimeLeft = empire.LevelGenerator.GetEstimatedTimeOfNextLevel();
            // XP values are floored before formatting, so 149.7 shows as 149. The localized format
            // receives current XP, XP needed, XP yield and estimated time, in that order.
            string text = string.Format("level_tooltip".Loc(), Math.Floor(empire.XPTowardsTheNextLevel), Math.Floor(empire.TotalXPNeededForNextLevel), Math.Floor(empire.XPYield), estimatedTimeLeft.ToStringAsTime());
            return "<align=\"left\">" + $"<size=+2>{("Level " + empire.Level).Primary()}</size>\n" + "\n" + text.Secondary() + "</align>";
        }
    }
}
