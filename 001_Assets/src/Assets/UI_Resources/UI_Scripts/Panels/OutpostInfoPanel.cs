/*
 * Shows an outpost's property text in a label. Setup stores the outpost and fills the label once.
 * For a TradePost it also turns on Update, which rebuilds the label every frame; other outposts
 * keep the text from Setup.
 */
using Assets.Code.Components.Interface;
using DarkTonic.MasterAudio;
using Prosper;
using Prosper.Attributes.Cards;
using Prosper.Entities.Outposts;
using Prosper.UI;
using Starborne.Achievements;
using Starborne.Client.Assets.UI_Resources.UI_Scripts;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Controls.Cards;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class OutpostInfoPanel : ViewElement
    {
        public TextMeshProUGUI OutpostDetailLabel;

        private Outpost _outpost;
        private bool _performUpdate;

        /// <summary>
        /// Before Setup runs, _performUpdate is false, so Update never reads an unset outpost.
        /// </summary>
        public override void Update()
        {
            if (_performUpdate)
            {
                SetLabel(_outpost);
            }
        }

        public void Setup(Outpost outpost)
        {
            _outpost = outpost;
            _performUpdate = outpost is TradePost;
            SetLabel(_outpost);
        }

        private void SetLabel(Outpost outpost)
        {
            OutpostDetailLabel.text = outpost.PropertiesToString();
        }
    }
}
