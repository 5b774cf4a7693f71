/*
 * Keeps the client's copy of outposts, keyed by integer id, in sync with server messages and lets
 * other code query it. OnInitialized subscribes handlers for the full-list operation reply, the
 * added and removed responses, and the state, discovery and level-up events; OnCleared
 * unsubscribes the same handlers. Incoming outposts pass through AddOutposts, which validates the
 * array and swaps out any outpost whose id is already stored. Level and state events change the
 * stored outpost in place and then raise the matching C# event. The query methods filter GetAll by
 * type, position, station or id.
 */
using ExitGames.Client.Photon;
using Prosper;
using Prosper.Entities.Outposts;
using Prosper.Entities.Stations;
using Prosper.Managers;
using Starborne.Client.Assets.Code.Components.Network;
using Starborne.Commons.Networking;
using Starborne.Commons.Responses.Outposts;
using Starborne.Shared.Commons.Managers.Handlers;
using System.Collections.Generic;
using System.Linq;
using ParameterCode = Starborne.Commons.Networking.ParameterCode;

namespace Starborne.Client.Handlers {
    public class OutpostHandler : AClientHandler<Outpost, int>, IOutpostHandler {
        /// <summary>
        /// Maps a hex position to the outpost there; only AddOrUpdateAtLocation and
        /// RemoveAtLocation change it.
        /// </summary>
        private Dictionary<HexIndex, Outpost> _outpostLocationReference = new Dictionary<HexIndex, Outpost>();

        /// <summary>
        /// The index handler gets a reference to this handler at construction, so IndexHandler is
        /// never null after construction unless its setter is used.
        /// </summary>
        public OutpostHandler() : base() {IndexHandler = new OutpostIndexHandler(this);}
        /// <summary>
        /// Resolved through ClientServices on every access rather than cached in a field.
        /// </summary>
        public static OutpostHandler Instance => Starborne.Client.Assets.Code.Components.Helpers.ClientServices.Get<OutpostHandler>();

        //------------------
        // EVENT DEFINITION
        //------------------
        public event System.Action<Outpost[]> OutpostsAdded;
        public event System.Action<Outpost[]> OutpostsRemoved;
        /// <summary>
        /// The second argument is the state the outpost had before the change; the new state is on
        /// the outpost itself.
        /// </summary>
        public event System.Action<Outpost, OutpostState> OutpostStateChanged;
        public event System.Action<Outpost> OutpostDiscovered;
        public event System.Action<Outpost> OutpostLevelChanged;
        
        //----------------
        // INITIALIZATION
        //----------------

        protected override void OnInitialized() {
            // Operations
            this.AddListener(OperationCode.OutpostsGetAll, this.OnAllOutpostsReceived);
            
            // Responses
            AddListener<OutpostsAddedResponse>(OnOutpostsAdded);
            AddListener<OutpostsRemovedResponse>(OnOutpostsRemoved);

            // Events
            this.AddListener(EventCode.OutpostStateChanged, OnOutpostStateChanged);
            this.AddListener(EventCode.OutpostDiscovered, OnOutpostDiscovered);
            this.AddListener(EventCode.OutpostLevelUp, OnOutpostLevelChanged);
        }
        
        /// <summary>
        /// Each removal uses the same method group as in OnInitialized; delegates built from the
        /// same method on the same instance compare equal, which lets them unsubscribe.
        /// </summary>
        protected override void OnCleared() {
            // Operations
            this.RemoveListener(OperationCode.OutpostsGetAll, OnAllOutpostsReceived);
            
            // Responses
            this.RemoveListener<OutpostsAddedResponse>(OnOutpostsAdded);
            this.RemoveListener<OutpostsRemovedResponse>(OnOutpostsRemoved);
            
            // Events
            this.RemoveListener(EventCode.OutpostStateChanged, OnOutpostStateChanged);
            this.RemoveListener(EventCode.OutpostDiscovered, OnOutpostDiscovered);
            this.RemoveListener(EventCode.OutpostLevelUp, OnOutpostLevelChanged);
        }

        /// Returns all outposts
        public IEnumerable<Outpost> GetOutposts() {
            var outposts = this.GetAll();
            return outposts;
        }

        public IEnumerable<T> All<T>() where T : Outpost {
            // Filters by runtime type, so subclasses of T are included; the result is lazy and is
            // filtered when it is enumerated.
            IEnumerable<T> all = this.GetAll().Where(x => x is T).Cast<T>();
            return all;
        }

        public Outpost At(HexIndex pos) {
            // SingleOrDefault returns null when no outpost is at pos and throws
            // InvalidOperationException if two stored outposts share that position.
            return GetAll().SingleOrDefault(x => x.Position == pos);
        }

        public IEnumerable<Outpost> For(Station station) {
            // Matches on station.Id only. The filter is deferred, so a null station fails when the
            // result is enumerated, not when For is called.
            return GetAll().Where(x => x.StationId == station.Id);
        }

        public OutpostIndexHandler IndexHandler { get; set; }

        public Outpost WithId(int id) {
            var outpost = this.GetById(id);
            return outpost;
        }

        //---------------------
        // INDIVIDUAL UTILITIES
        //---------------------

        private void AddOrUpdateAtLocation(params Outpost[] outposts) {
            foreach (var outpost in outposts) {
                // Adding a missing key first and then assigning means the last outpost with a
                // given position replaces any earlier one.
                if (!_outpostLocationReference.ContainsKey(outpost.Position)) {
                    _outpostLocationReference.Add(outpost.Position, outpost);
                }

                _outpostLocationReference[outpost.Position] = outpost;
            }
        }

        private void RemoveAtLocation(params Outpost[] outposts) {
            foreach (var outpost in outposts) {
                // Dictionary.Remove on an absent position returns false and does nothing.
                _outpostLocationReference.Remove(outpost.Position);
            }
        }

        //--------------------------------
        // OPERATION AND RESPONSE METHODS
        //--------------------------------

        private void OnAllOutpostsReceived(OperationResponse response) {
            // Stored outposts are cleared before the array is read, so the reply fully replaces
            // what the client held; an empty array leaves the handler empty.
            ClearAllEntries();
            
            var outposts = response.Parameters.Get(ParameterCode.OutpostArray) as Outpost[];

            if (outposts.Any()) {
                this.AddOutposts(outposts);
            }
        }
        
        protected void OnOutpostsAdded(OutpostsAddedResponse response) {
            var outposts = response.Outposts;
            this.AddOutposts(outposts);
        }

        private void AddOutposts(params Outpost[] outposts) {
            // Both checks run before any outpost is stored, so a null array or a null entry throws
            // and leaves the handler unchanged.
            if (outposts == null) {
                throw new System.ArgumentException("Can't add Outpost(s); Outpost array is null");
            }

            if (outposts.Any(x => x == null)) {
                throw new System.ArgumentException("Can't add Outpost(s); Outpost in array is null");
            }

            foreach (var outpost in outposts) {
                // An id already stored is removed and then re-added. For example, an incoming
                // outpost with id 7 replaces the stored id 7 instead of being added twice.
                if (Has(outpost.Id)) {
                    Remove(outpost);
                }                
                Add(outpost);
            }
        }

        private void OnOutpostLevelChanged(EventData data) {
            var outpostId = (int)data.Parameters.Get(ParameterCode.OutpostId);
            var newLevel = (int)data.Parameters.Get(ParameterCode.OutpostTargetLevel);
            var outpost = this.WithId(outpostId);
            
            // Throwing here means OutpostLevelChanged fires only for an outpost the handler
            // already holds.
            if (outpost == null) {
                throw new System.ArgumentException($"Can't update outpost level; outpost with ID {outpostId} not found");
            }

            outpost.SetLevel(newLevel);

            this.OutpostLevelChanged?.Invoke(outpost);
        }

        private void OnOutpostDiscovered(EventData data) {
            var discoveredOutposts = (Outpost[]) data.Parameters.Get(ParameterCode.OutpostArray);

            // Each discovered outpost is stored and announced one at a time, in array order.
            foreach (var outpost in discoveredOutposts) {
                Add(outpost);
                this.OutpostDiscovered?.Invoke(outpost);
            }
        }

        protected void OnOutpostsRemoved(OutpostsRemovedResponse response) {
            var outpostIds = response.OutpostIds;
            
            if (outpostIds == null) {
                throw new System.ArgumentException("Can't remove Outpost(s); Outpost ID array is null");
            }

            // Ids are mapped to stored outposts first, so an unknown id becomes null and the whole
            // removal is rejected before anything is removed.
            var outposts = outpostIds.Select(x => this.WithId(x)).ToArray();

            if (outposts.Any(x => x == null)) {
                throw new System.ArgumentException("Can't remove Outpost(s); Outpost array contains null entries");
            }

            Remove(outposts);
        }
        
        //----------------
        // EVENT RESPONSES
        //----------------

        private void OnOutpostStateChanged(EventData data) {
            var outpostId = (int)data.Parameters.Get(ParameterCode.OutpostId);
            // The outpost is looked up through OutpostManager.WithId, not through this handler's
            // WithId.
            var outpost = OutpostManager.WithId(outpostId);
            
            if (outpost == null) {
                throw new System.ArgumentException("Can't enable outpost; outpost is null");
            }

            var newState = (OutpostState) data.Parameters.Get(ParameterCode.OutpostState);
            
            // A message that repeats the current state throws, so OutpostStateChanged fires only
            // on a real change.
            if (outpost.State == newState) {
                throw new System.InvalidOperationException($"Can't change Outpost state; {outpost.Name} is already at State {newState}");
            }

            // The old state is captured before SetState so it can be passed to subscribers as the
            // second event argument.
            OutpostState currentState = outpost.State;
            outpost.SetState(newState);
            this.OutpostStateChanged?.Invoke(outpost, currentState);
        }

        protected override void TriggerItemsAdded(Outpost[] items) {
            // Forwards the array passed to this base-class hook to OutpostsAdded subscribers.
            this.OutpostsAdded?.Invoke(items);
        }

        protected override void TriggerItemsRemoved(Outpost[] items) {
            // Forwards the array passed to this base-class hook to OutpostsRemoved subscribers.
            this.OutpostsRemoved?.Invoke(items);
        }
    }
}
