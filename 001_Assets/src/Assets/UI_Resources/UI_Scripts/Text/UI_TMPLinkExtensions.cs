using TMPro;

namespace Assets.UI_Resources.UI_Scripts.Text
{
    /// <summary>
    /// UI_TMPLinkHelper's link setters as extension methods on the text they fill.
    /// </summary>
    public static class UI_TMPLinkExtensions
    {
        public static void SetAllianceLink(this TextMeshProUGUI proTxt, int allianceId)
        {
            UI_TMPLinkHelper.SetAllianceLink(proTxt, allianceId);
        }

        public static void SetPlayerLink(this TextMeshProUGUI proTxt, string playerName)
        {
            UI_TMPLinkHelper.SetPlayerLink(proTxt, playerName);
        }
    }
}
