/*
 * Receives message headers pushed by the server and stores them through the base handler, one
 * header for each MessageHeaderUpdated event. Listening starts in OnInitialized and stops in
 * OnCleared. The TriggerItems overrides pass additions and removals on to the static
 * MessageHeadersAdded and MessageHeadersRemoved events.
 */
using System;
using ExitGames.Client.Photon;
using Prosper;
using Prosper.Messages;
using Starborne.Client.Assets.Code.Components.Helpers;
using Starborne.Client.Assets.Code.Components.Network;
using Starborne.Commons.Entities;
using Starborne.Commons.Networking;

namespace Starborne.Client.Handlers
{
    public class MessageHeaderHandler : AClientHandler<MessageHeader, int>
    {
        // Singleton, Do not make a constructor!
        public static MessageHeaderHandler Instance
        {
            get { return ClientServices.Get<MessageHeaderHandler>(); }
        }

        public static event Action<MessageHeader[]> MessageHeadersAdded;
        public static event Action<MessageHeader[]> MessageHeadersRemoved;

        protected override void OnInitialized()
        {
            // Registers through the base handler's AddListener rather than calling NetworkRelay
            // directly.
            AddListener(EventCode.MessageHeaderUpdated, OnMessageHeaderReceived);
        }

        protected override void OnCleared()
        {
            RemoveListener(EventCode.MessageHeaderUpdated, OnMessageHeaderReceived);
        }

        /// <summary>
        /// params lets a single header be passed in, wrapping it in a one-element array for Add.
        /// </summary>
        private void AddMessageHeaders(params MessageHeader[] messageHeaders)
        {
            Add(messageHeaders);
        }

        private void OnMessageHeaderReceived(EventData data)
        {
            var messageHeader = data.Parameters.Get<MessageHeader>(ParameterCode.MessageHeader);
            // A missing header throws before anything is stored.
            if (messageHeader == null)
            {
                throw new ArgumentException("Can't receive Message; Message is null");
            }

            AddMessageHeaders(messageHeader);
        }

        /// <summary>
        /// Subscribers receive the whole batch; the null check skips the call when none are
        /// attached.
        /// </summary>
        protected override void TriggerItemsAdded(MessageHeader[] items)
        {
            if (MessageHeadersAdded != null)
            {
                MessageHeadersAdded(items);
            }
        }

        protected override void TriggerItemsRemoved(MessageHeader[] items)
        {
            if (MessageHeadersRemoved != null)
            {
                MessageHeadersRemoved(items);
            }
        }
    }
}
