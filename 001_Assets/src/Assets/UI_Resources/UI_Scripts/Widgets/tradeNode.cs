/*
 * Draws trade link arrows around an outpost the local player owns. Each arrow points toward the
 * outpost at the other end of one trade link. Hovering an arrow shows the link level and the
 * target station's name, and clicking it moves the camera to that outpost. For owned outposts, the
 * mission indicator is updated every frame from the TradePost's HasMission flag.
 */
using Assets.UI_Resources.UI_Scripts.Panels.ToolTip;
using Prosper;
using Prosper.Board;
using Prosper.ClientModel;
using Prosper.Entities.Outposts;
using System.Linq;
using UnityEngine;

namespace Assets.UI_Resources.UI_Scripts.Widgets
{
    public class TradeNode : MonoBehaviour
    {
        private const string _goToTradepostText = "Link level: {0} \nGo to {1}'s Tradepost";

        public TradeArrow[] TradeArrows;
        public GameObject TradeArrowsContainer;
        public GameObject HasMissionVisuals;

        private bool _isOwnedByMe;
        private Outpost _outpost;
        /// <summary>
        /// Filled only for owned outposts. Entry i belongs to TradeArrows[i].
        /// </summary>
        private TradeLink[] _links;

        private void Update()
        {
            if(_isOwnedByMe)
            {
                // Casts the stored outpost to TradePost every frame while it is owned by the local
                // player.
                HasMissionVisuals.SetActive(((TradePost)_outpost).HasMission);
            }
        }

        public void Setup(Outpost outpost)
        {
            _outpost = outpost;
            _isOwnedByMe = _outpost.Owner == Player.Me;
            TradeArrowsContainer.SetActive(_isOwnedByMe);
            HasMissionVisuals.SetActive(_isOwnedByMe);
            if(_isOwnedByMe)
            {
                _links = TradeHandler.Instance.GetLinks(_outpost).ToArray();
                var index = 0;
                // Arrows beyond the number of links are hidden and cannot be clicked. With 4
                // arrows and 2 links, arrows 0 and 1 are shown and arrows 2 and 3 are disabled.
                foreach(var arrow in TradeArrows)
                {
                    if(index < _links.Length)
                    {
                        // Turns the arrow's parent to face the linked outpost's world position.
                        arrow.transform.parent.LookAt(_XHexIndex.ToVector3(GetOther(index).Position));
                        arrow.Sprite.enabled = true;
                        arrow.Collider.enabled = true;
                    }
                    else
                    {
                        arrow.Sprite.enabled = false;
                        arrow.Collider.enabled = false;
                    }
                    index++;
                }
            }
        }

        private Outpost GetOther(int linkIndex)
        {
            var link = _links[linkIndex];
            // Returns the other end of the link: A if this outpost is not A, otherwise B.
            var other = _outpost != link.A ? link.A : link.B;
            return other;
        }

        public void ArrowHoverEnter(int index)
        {
            // For a level 2 link to a station named Vega this reads "Link level: 2", then on a new
            // line "Go to Vega's Tradepost".
            var text = string.Format(_goToTradepostText, _links[index].Level, GetOther(index).Station.Name);
            UI_Manager.Instance.ShowHoverTooltip(text, null, HoverTooltipWidget.Anchoring.Auto, 0f, null);
        }

        public void ArrowHoverExit(int index)
        {
            UI_Manager.Instance.HideHoverTooltip();
        }

        public void GoTo(int index)
        {
            RtsCameraControl.Instance.GoToHex(GetOther(index).Position);
        }
    }
}
