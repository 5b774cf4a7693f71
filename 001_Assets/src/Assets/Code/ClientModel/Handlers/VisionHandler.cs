/*
 * Keeps a client-side index of vision providers (stations, outposts that implement
 * IVisionProvider, and probes), bucketed by hex position, and answers which providers can see a
 * hex on a layer and how much vision each owner has there. Handlers registered in SetListeners
 * keep the index in step with add and remove events. Level, card, building, capital and outpost
 * state changes leave the index as it is and only raise VisionProvidersChanged again.
 * OnInitialized seeds the index, and Clear empties it and reports every provider it dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prosper;
using Prosper.Attributes.Cards;
using Prosper.ClientModel;
using Prosper.Entities.Empires;
using Prosper.Entities.Outposts;
using Prosper.Entities.Stations;
using Starborne.Client.Assets.Code.Components.Helpers;
using Starborne.Client.Handlers;
using Starborne.Commons.Detection;
using Starborne.Commons.Entities.Detection;
using Starborne.Commons.Managers.Handlers;

namespace Assets.Code.ClientModel.Handlers
{
    public class VisionHandler : ARuntimeHandler
    {
        protected EmpireHandler EmpireHandler;
        protected StationHandler StationHandler;
        protected OutpostHandler OutpostHandler;
        protected ProbeHandler ProbeHandler;

        /// <summary>
        /// Search radius per layer: relevance queries only scan hexes within this many steps of a
        /// target, so a provider farther away is never found, whatever its scan strength. A layer
        /// missing from this map makes the indexer throw KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<VisionLayer, int> _maxRadiusPerLayer = new Dictionary<VisionLayer, int>
        {
            { VisionLayer.Cloaked, 5 },
            { VisionLayer.Normal, 5 },
            { VisionLayer.Hidden, 5 },
            { VisionLayer.LongRange, 20 }
        };

        /// <summary>
        /// Every key maps to a non-empty list: adding always appends at least one entry, and
        /// removal deletes a bucket once it empties, so ContainsKey means at least one provider
        /// sits on that hex.
        /// </summary>
        private readonly Dictionary<HexIndex, List<IVisionProvider>> _providers = new Dictionary<HexIndex, List<IVisionProvider>>();

        public VisionHandler(EmpireHandler empireHandler, StationHandler stationHandler, OutpostHandler outpostHandler, ProbeHandler probeHandler)
        {
            EmpireHandler = empireHandler;
            StationHandler = stationHandler;
            OutpostHandler = outpostHandler;
            ProbeHandler = probeHandler;
        }

        /// <summary>
        /// Resolved through ClientServices on every access rather than cached here.
        /// </summary>
        public static VisionHandler Instance
        {
            get { return ClientServices.Get<VisionHandler>(); }
        }

        /// <summary>
        /// Static, so subscribers hear from whichever instance raises it; the argument is the batch
        /// of providers affected by one change.
        /// </summary>
        public static event Action<IVisionProvider[]> VisionProvidersChanged;

        /// <summary>
        /// Each message goes to DebugLogger as a separate entry.
        /// </summary>
        public override void Log(params string[] messages)
        {
            foreach (string message in messages)
            {
                DebugLogger.Log(message);
            }
        }

        /// <summary>
        /// RemoveListeners must detach exactly this set, or a handler left attached keeps updating
        /// the index after teardown.
        /// </summary>
        protected override void SetListeners()
        {
            StationHandler.StationsAdded += OnStationsAdded;
            StationHandler.StationsRemoved += OnStationRemoved;
            StationHandler.StationLevelUpdated += OnStationUpdated;
            StationHandler.StationCardAdded += OnStationCardUpdated;
            StationHandler.StationBuildingsUpdated += OnStationBuildingsUpdated;
            EmpireHandler.EmpireCapitalChanged += OnCapitalChanged;
            OutpostHandler.OutpostsAdded += OnOutpostsAdded;
            OutpostHandler.OutpostsRemoved += OnOutpostsRemoved;
            OutpostHandler.OutpostLevelChanged += OnOutpostUpdated;
            OutpostHandler.OutpostStateChanged += OnOutpostStateChanged;
            ProbeHandler.ProbesAdded += OnProbesAdded;
            ProbeHandler.ProbesRemoved += OnProbesRemoved;
        }

        protected override void RemoveListeners()
        {
            StationHandler.StationsAdded -= OnStationsAdded;
            StationHandler.StationsRemoved -= OnStationRemoved;
            StationHandler.StationLevelUpdated -= OnStationUpdated;
            StationHandler.StationCardAdded -= OnStationCardUpdated;
            StationHandler.StationBuildingsUpdated -= OnStationBuildingsUpdated;
            EmpireHandler.EmpireCapitalChanged -= OnCapitalChanged;
            OutpostHandler.OutpostsAdded -= OnOutpostsAdded;
            OutpostHandler.OutpostsRemoved -= OnOutpostsRemoved;
            OutpostHandler.OutpostLevelChanged -= OnOutpostUpdated;
            OutpostHandler.OutpostStateChanged -= OnOutpostStateChanged;
            ProbeHandler.ProbesAdded -= OnProbesAdded;
            ProbeHandler.ProbesRemoved -= OnProbesRemoved;
        }

        protected override void OnInitialized()
        {
            // Without an empire the method returns before anything is seeded, probes included.
            Empire empire = Player.Me.Empire;
            if (empire == null)
            {
                return;
            }

            List<Station> stations = empire.Stations.ToList();
            // Only outposts implementing IVisionProvider count; the rest provide no vision.
            List<IVisionProvider> outposts = stations
                .SelectMany(s => s.Outposts)
                .Where(o => o is IVisionProvider)
                .Cast<IVisionProvider>()
                .ToList();

            AddProviders(stations.Cast<IVisionProvider>().Concat(outposts).ToArray());
            // Probes come from the static ProbeHandler instance, and every probe GetAll returns is
            // added, whoever owns it.
            AddProviders(ProbeHandler.Instance.GetAll().ToArray());
        }

        public override void Clear()
        {
            // Snapshot taken before clearing so subscribers learn which providers vanished; the
            // event fires even when the array is empty.
            IVisionProvider[] removed = _providers.Values.SelectMany(p => p).ToArray();
            _providers.Clear();
            if (VisionProvidersChanged != null)
            {
                VisionProvidersChanged(removed);
            }
        }

        /// <summary>
        /// Exact-hex lookup filtered by CanSee, unlike the radius-based queries below; the Where is
        /// lazy, so it reflects the bucket's contents when enumerated.
        /// </summary>
        public IEnumerable<IVisionProvider> GetDetectorsAt(HexIndex position, VisionLayer layer)
        {
            if (_providers.ContainsKey(position))
            {
                return _providers[position].Where(p => p.CanSee(layer));
            }
            return new IVisionProvider[0];
        }

        public IEnumerable<IVisionProvider> GetDetectorsOwnedByAt(HexIndex position, VisionLayer layer, Player owner)
        {
            return GetDetectorsAt(position, layer).Where(p => p.Owner == owner);
        }

        public IEnumerable<IVisionProvider> GetRelevantDetectors(HexIndex position, VisionLayer layer)
        {
            // Example: a Normal-layer query at a hex gathers the hexes within radius 5. A provider
            // 7 hexes away is skipped. One 3 hexes away is kept only if its scan strength at the
            // target is above zero.
            IEnumerable<HexIndex> area = position.GetArea(_maxRadiusPerLayer[layer]);
            List<IVisionProvider> detectors = area
                .Where(h => _providers.ContainsKey(h))
                .SelectMany(h => _providers[h])
                .Where(p => p.GetScanStrengthAt(layer, position) > 0d)
                .ToList();
            return detectors;
        }

        public IEnumerable<IVisionProvider> GetRelevantDetectorsFor(Player player, HexIndex position, VisionLayer layer)
        {
            return GetRelevantDetectors(position, layer).Where(p => p.Owner == player);
        }

        public IEnumerable<IVisionProvider> GetRelevantDetectersForMultiple(Player player, VisionLayer layer, params HexIndex[] hexes)
        {
            // Areas around all targets are merged, and Distinct stops a hex shared by two targets
            // from being scanned twice.
            IEnumerable<HexIndex> area = hexes
                .SelectMany(h => h.GetArea(_maxRadiusPerLayer[layer]))
                .Distinct();
            List<IVisionProvider> detectors = area
                .Where(h => _providers.ContainsKey(h))
                .SelectMany(h => _providers[h])
                .Where(p => p.Owner == player && hexes.Any(h => p.GetScanStrengthAt(layer, h) > 0d))
                .ToList();
            return detectors;
        }

        public IDictionary<Player, double> GetObservers(HexIndex position, VisionLayer layer)
        {
            // Owners with no provider of positive strength at the hex get no entry; each present
            // owner's value combines all of that owner's relevant providers.
            IDictionary<Player, double> observers = GetRelevantDetectors(position, layer)
                .GroupBy(p => p.Owner)
                .ToDictionary(g => g.Key, g => XIVisionProvider.CalculateVisionAt(g, layer, position));
            return observers;
        }

        public double GetVisionFor(Player observer, HexIndex position, VisionLayer layer)
        {
            // Same candidate set as GetObservers, narrowed to one owner, so the value matches that
            // owner's entry there.
            double vision = XIVisionProvider.CalculateVisionAt(
                GetRelevantDetectors(position, layer).Where(p => p.Owner == observer),
                layer,
                position);
            return vision;
        }

        public bool IsCoveredBy(Player observer, HexIndex position, VisionLayer layer)
        {
            // True as soon as one of the observer's providers has positive strength here; the
            // combined vision amount is not checked.
            return GetRelevantDetectorsFor(observer, position, layer).Any();
        }

        public bool HasCoverageOnAny(Player observer, VisionLayer layer, params HexIndex[] hexes)
        {
            return GetRelevantDetectersForMultiple(observer, layer, hexes).Any();
        }

        private void AddProviders(params IVisionProvider[] providers)
        {
            // The grouping is only used to test whether the local player owns anything in the
            // batch; every provider is indexed regardless.
            Dictionary<Player, IGrouping<Player, IVisionProvider>> byOwner = providers
                .GroupBy(p => p.Owner)
                .ToDictionary(g => g.Key, g => g);

            foreach (KeyValuePair<Player, IGrouping<Player, IVisionProvider>> pair in byOwner)
            {
                foreach (IVisionProvider provider in pair.Value)
                {
                    if (!_providers.ContainsKey(provider.Position))
                    {
                        _providers.Add(provider.Position, new List<IVisionProvider>());
                    }
                    // Adding the same provider twice stores it twice, and a later removal takes
                    // out only one entry.
                    _providers[provider.Position].Add(provider);
                }
            }

            // When the local player owns any provider in the batch, the whole batch is reported,
            // including other players' providers.
            if (VisionProvidersChanged != null && byOwner.ContainsKey(Player.Me))
            {
                VisionProvidersChanged(providers);
            }
        }

        private void RemoveProviders(params IVisionProvider[] providers)
        {
            Dictionary<Player, IGrouping<Player, IVisionProvider>> byOwner = providers
                .GroupBy(p => p.Owner)
                .ToDictionary(g => g.Key, g => g);

            foreach (KeyValuePair<Player, IGrouping<Player, IVisionProvider>> pair in byOwner)
            {
                foreach (IVisionProvider provider in pair.Value)
                {
                    if (_providers.ContainsKey(provider.Position))
                    {
                        // Looks the provider up by its current Position. List.Remove drops only
                        // the first matching entry, and a provider not in the bucket is ignored.
                        _providers[provider.Position].Remove(provider);
                        if (!_providers[provider.Position].Any())
                        {
                            // Deleting the emptied bucket keeps the non-empty-bucket invariant
                            // that GetDetectorsAt relies on.
                            _providers.Remove(provider.Position);
                        }
                    }
                }
            }

            if (VisionProvidersChanged != null && byOwner.ContainsKey(Player.Me))
            {
                VisionProvidersChanged(providers);
            }
        }

        private void ProvidersUpdated(params IVisionProvider[] providers)
        {
            // Unlike add and remove, only the local player's providers are passed on, and nothing
            // fires when none of them are.
            IVisionProvider[] mine = providers.Where(p => p.Owner == Player.Me).ToArray();
            if (mine.Any() && VisionProvidersChanged != null)
            {
                VisionProvidersChanged(mine);
            }
        }

        private void OnProbesAdded(AProbe[] probes)
        {
            AddProviders(probes);
        }

        private void OnProbesRemoved(AProbe[] probes)
        {
            RemoveProviders(probes);
        }

        private void OnStationsAdded(Station[] stations)
        {
            AddProviders(stations);
        }

        private void OnStationRemoved(Station[] stations)
        {
            RemoveProviders(stations);
        }

        private void OnStationUpdated(Station station)
        {
            // A level change does not move the station in the index; subscribers are only told to
            // recompute.
            ProvidersUpdated(new IVisionProvider[] { station });
        }

        private void OnStationCardUpdated(Station station, AttachedCard card)
        {
            ProvidersUpdated(new IVisionProvider[] { station });
        }

        private void OnStationBuildingsUpdated(Station station)
        {
            ProvidersUpdated(new IVisionProvider[] { station });
        }

        private void OnCapitalChanged(Empire empire)
        {
            // A capital change re-reports every station of that empire.
            ProvidersUpdated(empire.Stations.ToArray());
        }

        private void OnOutpostsAdded(Outpost[] outposts)
        {
            IVisionProvider[] providers = outposts
                .Where(op => op is IVisionProvider)
                .Cast<IVisionProvider>()
                .ToArray();
            // A batch with no vision-providing outposts is skipped, so no event fires for it.
            if (providers.Any())
            {
                AddProviders(providers);
            }
        }

        private void OnOutpostsRemoved(Outpost[] outposts)
        {
            IVisionProvider[] providers = outposts
                .Where(op => op is IVisionProvider)
                .Cast<IVisionProvider>()
                .ToArray();
            if (providers.Any())
            {
                RemoveProviders(providers);
            }
        }

        private void OnOutpostUpdated(Outpost outpost)
        {
            // Outposts that do not implement IVisionProvider are ignored.
            IVisionProvider provider = outpost as IVisionProvider;
            if (provider != null)
            {
                ProvidersUpdated(new IVisionProvider[] { provider });
            }
        }

        private void OnOutpostStateChanged(Outpost outpost, OutpostState state)
        {
            // The new state is not used; a state change is handled the same way as a level change.
            OnOutpostUpdated(outpost);
        }
    }
}
