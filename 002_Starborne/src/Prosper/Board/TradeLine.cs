/*
 * A trade line between two hex positions that announces itself through a shared static event on
 * Init or Apply, and tells its own listeners when it is disposed.
 */
using System;
using Prosper;
using Prosper.Attributes;
using Prosper.ClientObjects.UpdateBundles;

namespace Prosper.Board
{
    public class TradeLine : AObject, IUpdateBundle
    {
        public HexIndex Position { get; set; } // start position
        public HexIndex Target { get; set; } // end position
        public void Init()
        {
            // Copying the event to a local first means a handler removed after the null check
            // cannot leave a null delegate to be called.
            TradeLineEvent handler = TradeLineAdded;
            if (handler != null) { handler(this); }
        }
        public void Dispose()
        {
            if (Disposed != null) { Disposed(); }
        }
        public void Apply()
        {
            TradeLineEvent handler = TradeLineAdded;
            if (handler != null) { handler(this); }
        }
        public delegate void TradeLineEvent(TradeLine sender);
        /// <summary>
        /// Static, so one subscription hears every trade line.
        /// </summary>
        public static event TradeLineEvent TradeLineAdded;
        public event Action Disposed;
    }
}
