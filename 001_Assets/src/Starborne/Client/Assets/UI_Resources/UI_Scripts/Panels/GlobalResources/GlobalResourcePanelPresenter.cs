/*
 * Fills the global resource bar from the local player's data. Setup writes every label and
 * tooltip. While the component is enabled, a coroutine refreshes time, operatives, expansion
 * points and freighters once per second, but prestige is refreshed only on successful prestige or
 * empire ranking responses, inventory changes and full Setup calls. Setup runs on enable, after
 * game-state init, on game-state reset and when the player instance changes; every subscription
 * made in Start is removed in OnDestroy.
 */
using System.Collections;
using ExitGames.Client.Photon;
using Prosper;
using Prosper.Client.Localization;
using Starborne.Client.Handlers;
using Assets.UI_Resources.UI_Scripts;
using UnityEngine;
using Starborne.Client.Assets.Code.Components.Helpers;
using Starborne.Client.Assets.Code.Components.Network;
using Starborne.Client.Components.Network.ResponseCodes;
using Starborne.Commons;
using DravaRix;

namespace Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels.GlobalResources
{
    public class GlobalResourcePanelPresenter : MonoBehaviour
    {
        private GlobalResourcePanel _view;
        public GlobalResourcePanel View
        {
            // Resolved lazily from the same GameObject and then cached.
            get { return _view ?? (_view = GetComponent<GlobalResourcePanel>()); }
        }

        protected void Start()
        {
            NetworkRelay.AddListener(OpCode.GetPrestigeRankings, OnPrestigeMayHaveChanged);
            NetworkRelay.AddListener(OpCode.GetGlobalEmpireRankings, OnPrestigeMayHaveChanged);

            PlayerHandler.PlayerInstanceChanged += OnPlayerInstanceChanged;
            PlayerHandler.PlayerInventoryChanged += OnPlayerInventoryChanged;
            global::Assets.Code.GameStateManagement.GameStateManager.InitComplete += Setup;
            ClientServices.GameStateResetting += Setup;
        }

        protected void OnDestroy()
        {
            NetworkRelay.RemoveListener(OpCode.GetPrestigeRankings, OnPrestigeMayHaveChanged);
            NetworkRelay.RemoveListener(OpCode.GetGlobalEmpireRankings, OnPrestigeMayHaveChanged);

            PlayerHandler.PlayerInstanceChanged -= OnPlayerInstanceChanged;
            PlayerHandler.PlayerInventoryChanged -= OnPlayerInventoryChanged;
            global::Assets.Code.GameStateManagement.GameStateManager.InitComplete -= Setup;
            ClientServices.GameStateResetting -= Setup;

            // Also stops the per-second refresh loop started in OnEnable.
            this.StopAllCoroutines();
        }

        protected void OnEnable()
        {
            Setup();

            StartCoroutine(UpdateValues());
        }

        private IEnumerator UpdateValues()
        {
            // Runs until its coroutine is stopped; each pass refreshes the four frequently
            // changing values and then waits one second.
            while (true)
            {
                UpdateTime();
                UpdateCovertOperatives();
                UpdateExpansionPoints();
                UpdateFreighters();

                yield return new WaitForSeconds(1f);
            }
        }

        public void Setup()
        {
            // Time
            UpdateTime();
            View.TimeTooltip.ToolTipText = "Server Time";

            // Prestige
            UpdatePrestige();

            View.PrestigeTooltip.ToolTipText = Format("menu_resources_prestige_title".Loc(), "menu_resources_prestige_details".Loc());

            // Covert Operatives
            UpdateCovertOperatives();
            View.CovertOperativesTooltip.ToolTipText = CovertOperativesTooltipContent();
            View.CovertOperativesTooltip.Updater += CovertOperativesTooltipContent;

            // Expansion Points
            UpdateExpansionPoints();
            View.ExpansionPointsTooltip.ToolTipText = ExpansionPointsTooltipContent();
            View.ExpansionPointsTooltip.Updater += ExpansionPointsTooltipContent;

            // Freighters
            UpdateFreighters();
            View.FreightersTooltip.ToolTipText = FreightersTooltipContent();
            View.FreightersTooltip.Updater += FreightersTooltipContent;
        }

        private void UpdateTime()
        {
            // Server time text, refreshed every second by UpdateValues.
            View.TimeLabel.text = StarTime.NowLongFormat();
        }

        private void UpdatePrestige()
        {
            // Prestige is read from the player itself, not from the empire, so no empire check is
            // made here.
            View.PrestigeLabel.text = Player.Me.Prestige.ToString();
        }

        private void UpdateCovertOperatives()
        {
            // Without an empire, the label keeps whatever text it had before.
            if (Player.Me.Empire == null)
                return;

            // Operatives are floored to a whole number, so 4.8 shows as 4.
            View.CovertOperativesLabel.text = ((int) System.Math.Floor(Player.Me.Empire.Operatives)).ToString();
        }

        private static string CovertOperativesTooltipContent()
        {
            var empire = Player.Me.Empire;

            if (empire == null)
                return string.Empty;

            // The first line gives operative strength. The second line shows the time to the next
            // operative and the maximum while below the cap, or the max-reached text once
            // Operatives reaches MaxOperatives.
            var content = string.Format("Operative strength: {0}\n{1}", empire.OperativeStrength,
                empire.Operatives < empire.MaxOperatives
                    ? string.Format("menu_resources_covertOps_details".Loc(),
                        XTimeSpan.ToStringAsTime(empire.OperativeGenerator.GetEstimatedTimeOfNextPoint()),
                        empire.MaxOperatives)
                    : "menu_resources_covertOps_maxReached".Loc());
            return Format("menu_resources_covertOps_title".Loc(), content);
        }

        private void UpdateExpansionPoints()
        {
            if (Player.Me.Empire == null)
                return;

            // Floored in the same way as operatives, so 2.9 unused points show as 2.
            View.ExpansionPointsLabel.text = ((int)System.Math.Floor(Player.Me.Empire.ExpansionPointsUnused)).ToString();
        }

        private static string ExpansionPointsTooltipContent()
        {
            var empire = Player.Me.Empire;

            if (empire == null)
                return string.Empty;

            var content = string.Format("menu_resources_expansionPoints_details".Loc(), empire.ExpansionPointsUsed,
                System.Math.Floor(empire.ExpansionPoints));
            return Format("menu_resources_expansionPoints_title".Loc(), content);
        }

        private void UpdateFreighters()
        {
            var empire = Player.Me.Empire;

            if (empire == null)
                return;

            // Shown as available over total, for example "3/5".
            View.FreightersLabel.text = string.Format("{0}/{1}", empire.FreightersAvailable, empire.TotalFreighters);
        }

        private static string FreightersTooltipContent()
        {
            var empire = Player.Me.Empire;

            if (empire == null)
                return string.Empty;

            // The text is static but is still empty when there is no empire, matching the other
            // tooltips.
            return Format("menu_resources_freighters_title".Loc(), "menu_resources_freighters_details".Loc());
        }

        private static string Format(string title, string content)
        {
            // Wraps the tooltip in right-aligned rich text: the title with its font size raised by
            // 2, a blank line, then the content, each styled by its own string extension.
            return "<align=\"right\"><size=+2>" + title.Primary() + "</size>\n\n" + content.Secondary() + "</align>";
        }

        private void OnPrestigeMayHaveChanged(OperationResponse response)
        {
            // Non-OK ranking responses are ignored, so the prestige label keeps its last value.
            if (response.ReturnCode != (int) ReturnCodes.OK) return;
            UpdatePrestige();
        }

        private void OnPlayerInventoryChanged()
        {
            UpdatePrestige();
        }

        private void OnPlayerInstanceChanged(Player player)
        {
            Setup();
        }
    }
}
