/*
 * Keeps the client's probes, keyed by int id through the AClientHandler base, in step with the
 * server. Once initialized it listens for the GetAllProbes response and the ProbeStarted and
 * ProbeRemoved events, and passes their payloads to the base Add and Remove. Queries filter GetAll
 * by owner or hex position. The TriggerItemsAdded and TriggerItemsRemoved overrides forward item
 * arrays to the static ProbesAdded and ProbesRemoved events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using Starborne.Commons.Entities.Detection;
using Prosper.Managers;
using Starborne.Client.Assets.Code.Components.Helpers;
using Starborne.Client.Assets.Code.Components.Network;
using Starborne.Client.Handlers;
using Starborne.Commons.Networking;

namespace Prosper.ClientModel
{
    public sealed class ProbeHandler : AClientHandler<AProbe, int>, IProbeHandler
    {
        public static event Action<AProbe[]> ProbesAdded;
        public static event Action<AProbe[]> ProbesRemoved;
        
        /// <summary>
        /// Looked up from ClientServices on every access.
        /// </summary>
        public static ProbeHandler Instance { get { return ClientServices.Get<ProbeHandler>(); } }

        protected override void OnInitialized()
        {
            this.AddListener(OperationCode.GetAllProbes, this.OnAllProbesReceived);
            this.AddListener(EventCode.ProbeStarted, this.OnProbesStarted);
            this.AddListener(EventCode.ProbeRemoved, this.OnProbesRemoved);
        }

        protected override void OnCleared()
        {
            // Removes the same three listeners that OnInitialized adds.
            this.RemoveListener(OperationCode.GetAllProbes, this.OnAllProbesReceived);
            this.RemoveListener(EventCode.ProbeStarted, this.OnProbesStarted);
            this.RemoveListener(EventCode.ProbeRemoved, this.OnProbesRemoved);
        }

        private void OnAllProbesReceived(OperationResponse response)
        {
            var probes = (AProbe[])response.Parameters.Get(ParameterCode.OutpostProbesStarted);
            // The full list must have no null entries, while the ProbeStarted path checks only the
            // array itself.
            if (probes == null || probes.Any(x => x == null))
            {
                throw new ArgumentException("Can't add Probe(s); Probe array either is or contains null entries");
            }

            this.Add(probes);
        }

        private void OnProbesStarted(EventData data)
        {
            var probes = (AProbe[])data.Parameters.Get(ParameterCode.OutpostProbesStarted);
            if (probes == null)
            {
                throw new ArgumentException("Can't add Probe(s); Probe array is null");
            }

            this.Add(probes);
        }

        private void OnProbesRemoved(EventData data)
        {
            // Removal events carry probe ids rather than probe objects, under a different
            // parameter code.
            var probes = (int[])data.Parameters.Get(ParameterCode.OutpostProbesRemoved);
            if (probes == null)
            {
                throw new ArgumentException("Can't remove Probe(s); Probe ID array is null");
            }

            this.Remove(probes);
        }

        public IEnumerable<AProbe> For(Player prober)
        {
            // Deferred query: the filter runs each time the result is enumerated, against whatever
            // probes are held then, comparing Owner with ==.
            var probes = this.GetAll().Where(x => x.Owner == prober);
            return probes;
        }

        public IEnumerable<AProbe> GetProbesAt(HexIndex pos)
        {
            // ToList makes a snapshot, so later additions or removals don't change the returned
            // list.
            var probes = this.GetAll().Where(x => x.Position == pos).ToList();
            return probes;
        }

        public AProbe WithId(int id)
        {
            return this.GetById(id);
        }

        public bool HasProbe(HexIndex pos)
        {
            return this.GetProbesAt(pos).Any();
        }

        protected override void TriggerItemsAdded(AProbe[] items)
        {
            if (ProbesAdded != null) { ProbesAdded(items); }
        }

        protected override void TriggerItemsRemoved(AProbe[] items)
        {
            if (ProbesRemoved != null) { ProbesRemoved(items); }
        }

        public void RemoveProbes(params AProbe[] aProbes)
        {
            // ProbeDurationHandler calls this to drop probes that are no longer active.
            this.Remove(aProbes);
        }
    }
}
