/*
 * A fading panel whose Setup puts a status message in its label, showing "Loading..." when the
 * caller passes no text.
 */
using Assets.Code.Components.Interface;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels.LoadingPanel
{
    public class LoadingPanel : ViewElementFade
    {
        public TextMeshProUGUI ContentLabel;

        public virtual void Setup(string contentText = "Loading...")
        {
            ContentLabel.text = contentText;
        }
    }
}
