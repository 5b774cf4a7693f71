/*
 * Keeps a static registry from a target type to the handlers that add context menu entries for it.
 * Handlers register and unregister per type, and UpdateContext passes the target and one shared
 * ContextObject to each handler listed for T, in registration order, after dropping Unity objects
 * that have been destroyed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Starborne.Client.ContextHandling
{
    public static class ContextManager
    {
        #region Private fields

        private static Dictionary<Type, List<IContextHandler>> _registry;

        #endregion

        #region Constructor

        static ContextManager()
        {
            _registry = new Dictionary<Type, List<IContextHandler>>();
        }

        #endregion

        public static void RegisterHandler<T>(IContextHandler<T> handler)
        {
            if (!_registry.ContainsKey(typeof(T)))
                _registry.Add(typeof(T), new List<IContextHandler>());

            // Registering the same handler a second time adds nothing, so it is still called once
            // per update.
            if (!_registry[typeof(T)].Contains(handler))
                _registry[typeof(T)].Add(handler);
        }

        public static void UnregisterHandler<T>(IContextHandler<T> handler)
        {
            if (!_registry.ContainsKey(typeof(T)))
                return;

            _registry[typeof(T)].Remove(handler);
        }

        public static void UpdateContext<T>(T target, ContextObject context)
        {
            if (_registry.ContainsKey(typeof(T)))
            {
                // Handlers destroyed with their scene leave the registry, so a scene loaded again
                // does not add its entries twice.
                _registry[typeof(T)].RemoveAll(handler => handler is UnityEngine.Object component && !component);
                foreach (var anyHandler in _registry[typeof(T)])
                {
                    // The list stores the non-generic interface, so the cast recovers the typed
                    // handler, and entries that do not implement IContextHandler<T> are skipped.
                    var handler = anyHandler as IContextHandler<T>;
                    if(handler == null)
                        continue;

                    handler.UpdateContext(target, context);
                }
            }
        }
    }
}
