using System.Text.RegularExpressions;
using Assets.UI_Resources.UI_Scripts.Text;
using UnityEngine;

namespace Assets.UI_Resources.UI_Scripts.Handlers
{
    /// <summary>
    /// Acts on the links of the rich texts (UI_TMPLinkHelper reports them): a clicked url link
    /// opens its address in the browser. It also turns the HTML anchors of texts from the web
    /// service into such links.
    /// </summary>
    public class UI_LinkController : MonoBehaviour
    {
        /// <summary>
        /// What the pointer did on a link.
        /// </summary>
        public enum LinkOpType
        {
            Click,
            Hover
        }

        private static readonly Regex AnchorPattern = new Regex("<a\\s+href\\s*=\\s*[\"']([^\"']*)[\"'][^>]*>(.*?)</a>", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        private static readonly Regex UrlLinkPattern = new Regex("^url\\((.*)\\)$", RegexOptions.Singleline);

        /// <summary>
        /// Rewrites each &lt;a href="address"&gt;text&lt;/a&gt; as a url link showing the text, e.g.
        /// "click &lt;a href="http://x"&gt;here&lt;/a&gt;" gets a "here" link that opens http://x.
        /// </summary>
        public static string ReplaceAnchorsAsUrl(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;

            return AnchorPattern.Replace(text, match => UI_LinkFormatHelper.GetUrlString(match.Groups[1].Value, match.Groups[2].Value));
        }

        protected void OnEnable()
        {
            UI_TMPLinkHelper.LinkClicked += OnLinkClicked;
        }

        protected void OnDisable()
        {
            UI_TMPLinkHelper.LinkClicked -= OnLinkClicked;
        }

        private void OnLinkClicked(string linkId, LinkOpType opType)
        {
            var match = UrlLinkPattern.Match(linkId);
            if (match.Success)
                Application.OpenURL(match.Groups[1].Value);
        }
    }
}
