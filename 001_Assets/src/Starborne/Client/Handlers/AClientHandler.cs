/*
 * Base for client-side services that keep an in-memory, id-keyed cache of one entity type and
 * report changes to subclasses. Add first removes any entry whose value or id is already present,
 * then inserts the new items and calls TriggerItemsAdded. Remove and ClearAllEntries call
 * TriggerItemsRemoved with the items taken out. Initialize and Clear bracket the lifecycle through
 * OnInitialized and OnCleared, and subclasses register network listeners through helpers that
 * route to the NetworkRelay singleton's Events and Operations. The one-parameter form fixes the
 * key type to ObjectId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prosper;
using Prosper.Entities;
using Starborne.Client.Assets.Code.Components.Helpers;
using Starborne.Client.Assets.Code.Components.Network;
using Starborne.Commons.Managers.Handlers;
using Starborne.Shared.Commons.Responses.Operations;
using MongoDB.Bson;

namespace Starborne.Client.Handlers
{
    public abstract class AClientHandler<T> : AClientHandler<T, ObjectId>
        where T : IMongoEntity<ObjectId>
    {
    }

    public abstract class AClientHandler<T, TKey> : IService where T : IMongoEntity<TKey>
    {
        private bool _isInitialized;

        #region Logging 
        public void Log(params string[] messages)
        {
            foreach(var message in messages)
                DebugLogger.Log(message);
        }
        #endregion

        private readonly Dictionary<TKey, T> _items = new Dictionary <TKey, T>();

        #region Lifecycle

        public void Initialize()
        {
            if (_isInitialized) return;

            // The flag is set before OnInitialized runs, so an Initialize call from inside that
            // hook returns at once.
            _isInitialized = true;
            OnInitialized();
        }

        public void Clear()
        {
            if(!_isInitialized) return;

            // Entries are removed, and TriggerItemsRemoved is called, before OnCleared and before
            // the flag is reset. Clear on an uninitialized handler does nothing, not even emptying
            // the cache.
            ClearAllEntries();

            OnCleared();
            _isInitialized = false;
        }

        public void Shutdown() { Clear(); }

        #endregion

        #region Utilities

        /// <summary>
        /// Virtual, so a subclass can route listeners somewhere other than the NetworkRelay
        /// singleton; every listener helper below goes through this property or Operations.
        /// </summary>
        protected virtual Events Events
        {
            get { return SingletonMonoBehaviour<NetworkRelay>.Instance.Events; }
        }

        protected virtual Operations Operations
        {
            get { return SingletonMonoBehaviour<NetworkRelay>.Instance.Operations; }
        }

        protected void AddOpListener<TResponse>(Action<TResponse> action)
            where TResponse : AOperationResponse
        {
            Operations.AddListener(action);
        }

        protected void AddListener<TResponse>(Action<TResponse> action)
        {
            Events.AddListener(action);
        }

        protected void RemoveOpListener<TResponse>(Action<TResponse> action)
        {

            Operations.RemoveListener(action);
        }

        protected void RemoveListener<TResponse>(Action<TResponse> action)
        {
            Events.RemoveListener(action);
        }

        protected void AddListener(OperationCode opCode, OperationListener listener)
        {
            Operations.AddListener(opCode, listener);
        }

        protected void AddListener(EventCode code, EventListener listener)
        {
            Events.AddListener(code, listener);
        }

        protected void RemoveListener(OperationCode opCode, OperationListener listener)
        {
            Operations.RemoveListener(opCode, listener);
        }

        protected void RemoveListener(EventCode code, EventListener listener)
        {
            Events.RemoveListener(code, listener);
        }
        #endregion

        #region Item Management

        public virtual IEnumerable<T> GetAll()
        {
            return _items.Values;
        }

        public virtual T GetById(TKey key)
        {
            // Returns default(T), which is null for reference types, when the key is absent
            // instead of throwing.
            return _items.ContainsKey(key) ? _items[key] : default(T);
        }

        public virtual bool Has(TKey key)
        {
            return _items.ContainsKey(key);
        }

        public virtual bool Has(T item)
        {
            // Compares by value with a linear scan of the dictionary, using the entity's Equals.
            return _items.ContainsValue(item);
        }

        public virtual void AddRange(T[] items)
        {
            Add(items);
        }

        public virtual void Add(params T[] items)
        {
            if (items == null)
                throw new ArgumentException(string.Format("Can't add {0}; item array is null", typeof(T).Name));

            // Null entries only produce an error log. They are skipped when inserting but still
            // appear in the array passed to TriggerItemsAdded.
            if (items.Any(item => item == null))
                DebugLogger.LogError(string.Format("Error adding in {0}; items contains null entries", typeof(T).Name));

            // Example: the cache holds a1 under id A, and Add(a2, b) is called with a2.Id == A.
            // This removes a1 and fires TriggerItemsRemoved([a1]), then inserts a2 and b and fires
            // TriggerItemsAdded([a2, b]).
            T[] existingItems = items.Where(item => item != null && (Has(item) || Has(item.Id))).ToArray();
            if (existingItems.Any())
            {
                Remove(existingItems);

                DebugLogger.LogWarning("Re-add of type {0} occurred - this is normal when replacing an existing item", typeof(T).Name);
            }
            
            // If two items in one call share an Id, Dictionary.Add throws ArgumentException.
            // Earlier items stay inserted, and TriggerItemsAdded does not run.
            items.Where(item => item != null).ToList().ForEach(item => _items.Add(item.Id, item));

            TriggerItemsAdded(items);
        }

        protected virtual void Remove(params T[] items)
        {
            if (items.Any(x => x == null))
                DebugLogger.LogError(string.Format("Error removing {0}; items contains null entries which will be skipped", typeof(T).Name));

            Remove(items.Where(x => x != null).Select(x => x.Id).ToArray());
        }

        protected virtual void Remove(params TKey[] keys)
        {
            // All items are looked up before any is removed, so an unknown key throws
            // KeyNotFoundException and leaves the cache unchanged.
            T[] items = keys.Select(x => _items[x]).ToArray();
            foreach (TKey key in keys)
                _items.Remove(key);

            TriggerItemsRemoved(items);
        }
        
        public virtual void ClearAllEntries()
        {
            // The snapshot is taken before Clear so the removal hook receives the items that were
            // dropped.
            T[] items = _items.Values.ToArray();

            _items.Clear();

            TriggerItemsRemoved(items);
        }

        #endregion

        protected abstract void OnInitialized();
        protected abstract void OnCleared();

        /// <summary>
        /// Called after the cache has been updated, with the affected items.
        /// </summary>
        protected abstract void TriggerItemsAdded(T[] items);
        protected abstract void TriggerItemsRemoved(T[] items);
    }
}
