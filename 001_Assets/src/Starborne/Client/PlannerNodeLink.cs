/*
 * Colors a planner link's line and optional arrow head by sampling a gradient at a point set by
 * the link type. Setting Type, calling Setup or calling UpdateLink all store the type and recolor
 * immediately.
 */
namespace Starborne.Client
{
    using DravaRix;
    using UnityEngine;
    using UnityEngine.UI;

    public class PlannerNodeLink : MonoBehaviour
    {
        public enum NodeLinkType { Open, Locked, Broken }

        public Gradient LinkColors;
        public Image LinkLine;
        public Image LinkHead;

        private NodeLinkType _type;

        public void Setup(NodeLinkType type)
        {
            Type = type;
        }

        public NodeLinkType Type
        {
            get { return _type; }
            set
            {
                _type = value;
                SetColor();
            }
        }

        public void UpdateLink(NodeLinkType type)
        {
            _type = type;
            SetColor();
        }

        private void SetColor()
        {
            // Both operands are floats, so the division is fractional. With a count of 3, Open
            // samples 0, Locked about 0.33 and Broken about 0.67, so the gradient's far end is
            // never reached.
            float evalNum = (int)_type;
            float evalDenom = EnumHelper.GetValueCount<NodeLinkType>();

            var color = LinkColors.Evaluate(evalNum / evalDenom);
            LinkLine.color = color;
            if(LinkHead != null)
                LinkHead.color = color;
        }

    }
}
