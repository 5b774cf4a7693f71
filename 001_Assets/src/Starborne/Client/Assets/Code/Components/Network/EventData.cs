/*
 * Registry that routes server events to their handlers by event code. Each code maps to one
 * combined EventListener delegate. A typed handler is wrapped in a listener that converts the
 * event's parameter dictionary into TResponse, and its code comes from the EventCodeAttribute on
 * TResponse. The original action is stored as the key for its wrapper, so RemoveListener can find
 * and remove that wrapper later. Reset must run before use, because Trigger and both AddListener
 * paths index EventListenersByCode directly.
 */
using ExitGames.Client.Photon;
using Prosper;
using Starborne.Shared.Commons.Responses.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Starborne.Client.Assets.Code.Components.Network
{
    /// <summary>
    /// serves as a wrapper for the Action type because events from the server will be untyped and actions can result from multiple events
    /// </summary>
    public struct ActionEntry
    {
        public object ActionObject { get; set; }
        public Action<T> Action<T>()
        {
            // The as cast yields null when T doesn't match the type of the stored action.
            return ActionObject as Action<T>;
        }
    }

    public class Events : ANetworkManager
    {
        protected readonly Dictionary<ActionEntry, EventListener> EventListenersByAction = new Dictionary<ActionEntry, EventListener>();

        public readonly Dictionary<EventCode, EventListener> EventListenersByCode = new Dictionary<EventCode, EventListener>();

        public void Trigger(EventCode eventCode, EventData eventData)
        {
            // A code with no listeners holds null, so nothing is invoked.
            var eventListener = EventListenersByCode[eventCode];

            eventListener?.Invoke(eventData);
        }

        public override void Reset()
        {
            EventListenersByAction.Clear();
            EventListenersByCode.Clear();
            //pre-add all codes in order to avoid missing key errors on index access (Distinct: alias names repeat a value)
            Enum.GetValues(typeof(EventCode)).Cast<EventCode>().Distinct().ToList().ForEach(x => EventListenersByCode.Add(x, null));
        }

        public void AddListener<TResponse>(Action<TResponse> action)
        {
            var eventCode = GetEventCodeFor<TResponse>();
            var eventListener = CreateEventListener(action);

            // The same action may be registered only once.
            if (EventListenersByAction.Keys.Select(ToAction<TResponse>).Contains(action))
            {
                throw new InvalidOperationException("Event method " + action + " is already mapped");
            }

            EventListenersByAction.Add(new ActionEntry { ActionObject = action }, eventListener);

            AddListener(eventCode, eventListener);
        }

        public void AddListener(EventCode eventCode, EventListener eventListener)
        {
            if (EventListenersByCode[eventCode] != null && EventListenersByCode[eventCode].GetInvocationList().Contains(eventListener))
            {
                throw new InvalidOperationException("Method " + eventListener.Method + " is already mapped to EventCode " + eventCode);
            }

            // Delegate.Combine with a null first argument returns the new listener on its own.
            EventListenersByCode[eventCode] = (EventListener)Delegate.Combine(EventListenersByCode[eventCode], eventListener);
        }

        public void RemoveListener<TResponse>(Action<TResponse> actionToRemove)
        {
            var eventCode = GetEventCodeFor<TResponse>();
            // SingleOrDefault throws if more than one stored action matches.
            var key = EventListenersByAction.Keys.SingleOrDefault(x => x.Action<TResponse>() == actionToRemove);
            var response = EventListenersByAction[key];
            RemoveListener(eventCode, response);
            EventListenersByAction.Remove(key);
        }

        public void RemoveListener(EventCode eventCode, EventListener eventListener)
        {
            // Removing the last listener leaves null, the same state Reset sets.
            EventListenersByCode[eventCode] = (EventListener)Delegate.Remove(EventListenersByCode[eventCode], eventListener);
        }

        #region Helpers

        private EventCode GetEventCodeFor<TResponse>()
        {
            return (EventCode)GetCodeFor<TResponse, EventCodeAttribute>();
        }

        private EventListener CreateEventListener<TResponse>(Action<TResponse> action)
        {
            // The wrapper casts Parameters to a byte-keyed dictionary before converting it into
            // TResponse.
            return response => action(ToResponseObject<TResponse>((Dictionary<byte, object>)(response.Parameters)));
        }

        private static Action<TResponse> ToAction<TResponse>(ActionEntry x)
        {
            return x.Action<TResponse>();
        }
        #endregion
    }
}
