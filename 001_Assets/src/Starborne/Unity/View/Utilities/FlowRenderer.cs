using Prosper;
using UnityEngine;

namespace Starborne.Unity.View.Utilities
{
    /// <summary>
    /// A line between two cells along which something flows: goods on a trade link, production from
    /// an outpost to its station. Speed animates the flow, colour and width tell what and how much.
    /// </summary>
    public class FlowRenderer : MonoBehaviour
    {
        public HexIndex From { get; private set; }
        public HexIndex To { get; private set; }
        public float Speed { get; private set; }
        public Color Color { get; private set; }
        public float Width { get; private set; }

        /// <summary>
        /// A null end keeps the one set before, so a flow can change speed and colour in place.
        /// </summary>
        public void SetFlow(HexIndex? from, HexIndex? to, float speed, Color color, float width = 1f)
        {
            if (from.HasValue) From = from.Value;
            if (to.HasValue) To = to.Value;
            Speed = speed;
            Color = color;
            Width = width;

            var line = GetComponent<LineRenderer>();
            if (line)
            {
                line.SetPosition(0, From.ToVector3());
                line.SetPosition(1, To.ToVector3());
            }
        }
    }
}
