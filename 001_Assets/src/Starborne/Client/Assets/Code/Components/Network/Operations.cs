/*
 * Routes server operation responses to client callbacks, keyed by operation code. Reset gives
 * every distinct code a null delegate slot. Typed listeners are wrapped in untyped
 * OperationListener delegates that build the typed response, and each wrapper is chained into its
 * code's slot. A second map keeps each typed action's wrapper so it can later be unsubscribed.
 * Trigger runs whatever chain a code currently holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using Prosper;
using Starborne.Shared.Commons.Responses;
using Starborne.Shared.Commons.Responses.Attributes;
using Starborne.Shared.Commons.Responses.Operations;
using UnityEngine;

namespace Starborne.Client.Assets.Code.Components.Network
{
    public class Operations : ANetworkManager
    {
        // Initialized here, not in the constructor body: the base constructor runs Reset, which
        // fills them, before that body would run.
        protected readonly Dictionary<ActionEntry, OperationListener> OperationListenersByAction = new Dictionary<ActionEntry, OperationListener>();
        public readonly Dictionary<OperationCode, OperationListener> OperationListenersByCode = new Dictionary<OperationCode, OperationListener>();
        
        public Operations()
        {
        }

        /// <summary>
        /// Triggers the operation #opCode with the response #response.
        /// </summary>
        /// <param name="opCode">Operation code.</param>
        /// <param name="response">Response.</param>
        public void Trigger(OperationCode opCode, OperationResponse response)
        {
            // After Reset every enum value has a key, so an unsubscribed code yields null and is
            // skipped rather than throwing.
            var result = OperationListenersByCode[opCode];
            if (result != null)
            {
                result(response);
            }
        }

        public override void Reset()
        {
            OperationListenersByAction.Clear();
            OperationListenersByCode.Clear();
            // Distinct: the enum's alias names repeat a value, which would be added twice.
            ((OperationCode[])Enum.GetValues(typeof (OperationCode))).Cast<OperationCode>().Distinct().ToList()
                .ForEach(x => OperationListenersByCode.Add(x, null));
        }

        public void AddListener<TResponse>(Action<TResponse> action) where TResponse : AOperationResponse
        {
            var opCode = GetOpCodeFor<TResponse>();
            var opListener = CreateOpListener(action);

            // The check compares the caller's actions, not the wrappers, because each
            // CreateOpListener call returns a new delegate that would never equal an earlier one.
            if (OperationListenersByAction.Keys.Select(entry => entry.Action<TResponse>()).Contains(action))
            {
                throw new InvalidOperationException("Operation method " + action + " is already mapped");
            }

            OperationListenersByAction.Add(new ActionEntry {ActionObject = action}, opListener);

            AddListener(opCode, opListener);
        }

        public void AddListener(OperationCode opCode, OperationListener operationListener)
        {
            // Membership uses delegate equality, so adding an equal delegate to the same code a
            // second time throws instead of making it fire twice.
            if (OperationListenersByCode[opCode] != null && OperationListenersByCode[opCode].GetInvocationList().Contains(operationListener)) {

                throw new InvalidOperationException("Method " + operationListener.Method + " is already mapped to OperationCode " + opCode);
            }

            // Combining with a null slot yields just the new listener, so the first subscriber
            // needs no special case.
            OperationListenersByCode[opCode] = OperationListenersByCode[opCode] + operationListener;
        }

        public void RemoveListener<TResponse>(Action<TResponse> actionToRemove)
        {
            var opCode = GetOpCodeFor<TResponse>();
            var actionEntry = OperationListenersByAction.Keys.SingleOrDefault(x => x.Action<TResponse>() == actionToRemove);

            // The stored wrapper must be used: a freshly built lambda would not equal the one
            // combined into the slot, and removal would silently do nothing.
            var opListener = OperationListenersByAction[actionEntry];
            RemoveListener(opCode, opListener);

            OperationListenersByAction.Remove(actionEntry);
        }

        public void RemoveListener(OperationCode opCode, OperationListener operationListener)
        {
            // If the removed delegate was the only one left, the slot returns to null and Trigger
            // skips it. A delegate that isn't in the chain leaves the slot unchanged.
            OperationListenersByCode[opCode] = OperationListenersByCode[opCode] - operationListener;
        }

        private OperationCode GetOpCodeFor<TResponse>()
        {
            return (OperationCode)GetCodeFor<TResponse, OperationCodeAttribute>();
        }

        private OperationListener CreateOpListener<TResponse>(Action<TResponse> action)
            where TResponse : AOperationResponse
        {
            // The typed response is built anew on each invocation, from that call's parameters.
            return response => action(GetResponseObject<TResponse>(response));
        }

        private TResponse GetResponseObject<TResponse>(OperationResponse response)
            where TResponse : AOperationResponse
        {
            var ret = ToResponseObject<TResponse>(response.Parameters);
            ret.ResponseCode = (ResponseCode)response.ReturnCode;
            ret.DebugMessage = response.DebugMessage;

            return ret;
        }
    }
}
