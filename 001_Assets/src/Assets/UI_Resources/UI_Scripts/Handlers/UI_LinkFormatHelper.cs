/*
 * Builds TextMeshPro rich-text links. Each method formats an inner link id, such as
 * "hex(q,r,mode)", and wraps it together with display text in BaseLinkFormat, which puts a link
 * tag inside a "primary" style. TextMeshPro exposes that inner id as the link's id. The alliance
 * and card methods look up a display name first, and return "???" or an empty string when the
 * lookup finds nothing.
 */
using Assets.Code.Components.Interface;
using Prosper;
using Prosper.Client.Localization;
using Prosper.Entities.Alliances;
using Prosper.Localization;
using Starborne.Client.Handlers;

namespace Assets.UI_Resources.UI_Scripts.Handlers
{
    public static class UI_LinkFormatHelper
    {
        /// <summary>
        /// {0} receives the link id and {1} the visible text.
        /// </summary>
        public static readonly string BaseLinkFormat = "<style=\"primary\"><link=\"{0}\">{1}</link></style>";
        public static readonly string UrlFormat = "url({0})";
        public static readonly string TellFormat = "tell({0})";
        public static readonly string PlayerProfileFormat = "playerProfile({0})";
        public static readonly string AllianceProfileFormat = "alli({0})";
        public static readonly string GotoHexFormat = "hex({0},{1},{2})";
        public static readonly string ViewCardFormat = "card({0})";
        public static readonly string AttributeTooltipFormat = "attrTooltip({0})";
        public static readonly string CardTooltipFormat = "cardTooltip({0})";

        public static string GetUrlString(string url, string linkText)
        {
            return string.Format(BaseLinkFormat, string.Format(UrlFormat, url), linkText);
        }

        public static string GetTellString(string playerName)
        {
            // Example: GetTellString("Pilot") gives
            // <style="primary"><link="tell(Pilot)">Pilot</link></style>, with the name as both the
            // id argument and the text.
            return string.Format(BaseLinkFormat, string.Format(TellFormat, playerName), playerName);
        }

        public static string GetPlayerProfileString(this string playerName)
        {
            return string.Format(BaseLinkFormat, string.Format(PlayerProfileFormat, playerName), playerName);
        }

        public static string GetAllianceProfileString(int allianceId)
        {
            Alliance alliance = AllianceHandler.Instance.Get(allianceId);

            if(alliance == null)
            {
                // An unknown alliance id yields plain "???" text with no link around it.
                return "???";
            }

            return string.Format(BaseLinkFormat, string.Format(AllianceProfileFormat, allianceId), alliance.Name);
        }

        public static string GetGotoHexString(this HexIndex pos, string linkText, bool forceMode = false, DisplayModeType mode = DisplayModeType.StandardMode)
        {
            // The third id argument is -1 unless forceMode is set, in which case it is the integer
            // value of mode; Q=3 and R=-2 without forcing give "hex(3,-2,-1)".
            return string.Format(BaseLinkFormat, string.Format(GotoHexFormat, pos.Q, pos.R, forceMode ? (int)mode : -1), linkText);
        }

        public static string GetViewCardString(int cardId)
        {
            CardInfo cardInfo = Localize.Card(cardId);
            // A card missing from localization produces an empty string, so nothing is shown
            // rather than an unnamed link.
            if (cardInfo == null) return string.Empty;

            return string.Format(BaseLinkFormat, string.Format(ViewCardFormat, cardId), cardInfo.Name);
        }

        public static string GetAttributeTooltipString(this Attrib attrib)
        {
            string attributeName = Localize.GetAttributeName(attrib);

            // The id carries attrib as string.Format renders it, through its ToString text, while
            // the visible text is the localized name.
            return string.Format(BaseLinkFormat, string.Format(AttributeTooltipFormat, attrib), attributeName);
        }

        public static string GetCardTooltipString(int cardId)
        {
            CardInfo cardInfo = Localize.Card(cardId);
            if (cardInfo == null) return string.Empty;

            return string.Format(BaseLinkFormat, string.Format(CardTooltipFormat, cardId), cardInfo.Name);
        }
    }
}
