using Prosper;
using UnityEngine;

namespace Starborne.Unity.View.Utilities
{
    /// <summary>
    /// The line from a station to the cell where its fleets are stationed; it shows whether the
    /// station keeps them in supply.
    /// </summary>
    public class SupplyLine : MonoBehaviour
    {
        public Color SuppliedColor = Color.white;
        public Color OutOfSupplyColor = Color.red;

        public HexIndex From { get; private set; }
        public HexIndex To { get; private set; }
        public bool OutOfSupply { get; private set; }

        public Color Color => OutOfSupply ? OutOfSupplyColor : SuppliedColor;

        public void SetLine(HexIndex from, HexIndex to, bool outOfSupply)
        {
            From = from;
            To = to;
            OutOfSupply = outOfSupply;

            var line = GetComponent<LineRenderer>();
            if (line)
            {
                line.SetPosition(0, from.ToVector3());
                line.SetPosition(1, to.ToVector3());
            }
        }
    }
}
