/*
 * Keeps the client's trade links between outposts in a dictionary keyed by the pair of outpost
 * spiral indices. Initialize subscribes to the GetAllTradeLinks response and the TradeLinksUpdated
 * event. Both feed ApplyTrade, which checks the arrays, registers each link and applies each trade
 * line. RegisterLink raises OnLinkEstablished for a new key and OnLinkUpdated when it replaces an
 * existing one. Clear unsubscribes and empties the dictionary.
 */
using System.Collections.Generic;
using System.Linq;
using Prosper.Board;
using Prosper.Entities.Outposts;
using Prosper.Managers;
using Starborne.Client.Assets.Code.Components.Helpers;
using Starborne.Client.Assets.Code.Components.Network;
using Starborne.Client.Handlers;
using Starborne.Commons.Managers.Handlers;
using Starborne.Commons.Networking;

namespace Prosper.ClientModel
{
    public class TradeHandler : IService
    {
        public delegate void TradeLinkEvent(TradeLink link);
        public static event TradeLinkEvent OnLinkEstablished;
        public static event TradeLinkEvent OnLinkUpdated;

        /// <summary>
        /// readonly fixes only the reference; outside code can still add, replace or remove
        /// entries.
        /// </summary>
        public readonly Dictionary<DualKey, TradeLink> Links;

        public static TradeHandler Instance { get { return ClientServices.Get<TradeHandler>(); } }

        public TradeHandler()
        {
            this.Links = new Dictionary<DualKey, TradeLink>();
        }
        
        #region IService methods

        public void Log(params string[] messages)
        {
            foreach (var message in messages) 
            {
                DebugLogger.Log(message);
            }
        }

        // Handle Networking Events on Initialize
        public void Initialize()
        {
            NetworkRelay.AddListener(OperationCode.GetAllTradeLinks, this.OnTradeLinksUpdated);
            NetworkRelay.AddListener(EventCode.TradeLinksUpdated, this.OnTradeLinksUpdated);
        }

        // Handle removing Networking Events and clearing Links on Cleanup
        public void Clear()
        {
            NetworkRelay.RemoveListener(OperationCode.GetAllTradeLinks, this.OnTradeLinksUpdated);
            NetworkRelay.RemoveListener(EventCode.TradeLinksUpdated, this.OnTradeLinksUpdated);

            this.Links.Clear();
        }

        public void Shutdown()
        {
        
        }
        #endregion
        // trigger event when a new link is established
        private static void TriggerLinkEstablished(TradeLink link)
        {
            if (OnLinkEstablished != null)
            {
                OnLinkEstablished(link);
            }
        }
        // trigger event when a link gets updated
        private static void TriggerLinkUpdated(TradeLink link)
        {
            if (OnLinkUpdated != null)
            {
                OnLinkUpdated(link);
            }
        }

        // For external classes to find link between 2 outpost
        // in case no link exists, one is created
        public TradeLink GetLink(Outpost a, Outpost b)
        {
            var key = new DualKey(a.Position.SpiralIndex, b.Position.SpiralIndex);
            // The key uses the same a-then-b order as XTrade.GetKey. A missing link is built fresh
            // and returned without being stored in Links, so each call gives a new TradeLink until
            // the server sends one.
            return !this.Links.ContainsKey(key) ? new TradeLink(a, b) : this.Links[key];
        }

        // Returns links that are connected to a specified outpost
        public IEnumerable<TradeLink> GetLinks(Outpost post)
        {
            UnityEngine.Debug.LogWarning(this.Links.Count);
            // Filtered lazily, so the result reflects Links at the moment it is enumerated.
            return this.Links.Values.Where(l => l.Contains(post));
        }
        
        // Register a link to Links dictionary
        private void RegisterLink(TradeLink link)
        {
            var key = XTrade.GetKey(link);
            if(!this.Links.ContainsKey(key))
            {
                this.Links.Add(key, link);
                TriggerLinkEstablished(link);
            }
            else
            {
                // The incoming link object replaces the stored one outright rather than being
                // merged into it.
                this.Links[key] = link;
                TriggerLinkUpdated(link);
            }

        }

        // functions handling Trading events / Networking
        #region Trade Events/Operations

        // Fired when a link is updated or new line was established by another player
        private void UpdateLink(TradeLink link)
        {
            // ApplyTrade already rejects arrays with null entries before calling this, so this
            // guard matters only for other callers.
            if (link == null) { return; }

            this.RegisterLink(link);
        }

        private void OnTradeLinksUpdated(ExitGames.Client.Photon.OperationResponse data)
        {
            var links = (TradeLink[])data.Parameters.Get(ParameterCode.TradeLinkData);
            var lines = (TradeLine[])data.Parameters.Get(ParameterCode.ETradeLineData);

            // Routed through Instance, the service registered in ClientServices, rather than
            // through this.
            Instance.ApplyTrade( links, lines );
        }
        private void OnTradeLinksUpdated(ExitGames.Client.Photon.EventData data)
        {
            var links = (TradeLink[])data.Parameters.Get(ParameterCode.TradeLinkData);

            // Events carry only links, so an empty line array is passed and the line check
            // succeeds.
            Instance.ApplyTrade( links, new TradeLine[0] );
        }

        // Uniform function to register links / set drop marker based on provided info
        private void ApplyTrade(TradeLink[] links, TradeLine[] lines)
        {
            // Both arrays are checked before anything is applied, so a bad payload changes no link
            // and no line.
            if(links == null || links.Any(x => x == null))
            {
                throw new System.ArgumentException("Can't update Trade Link(s); Trade Link array is null or has null entries");
            }
            if(lines == null || lines.Any(x => x == null))
            {
                throw new System.ArgumentException("Can't update Trade Line(s); Trade Line array is null or has null entries");
            }
            
            foreach (var link in links) 
            {
                this.UpdateLink(link);
            }

            foreach (var line in lines)
            {
                line.Apply();
            }
        }
        #endregion
    }
}
