// Stand-in for the Photon Chat client (ExitGames.Client.Photon.Chat), which no registry serves.
// It opens no socket: it talks to the chat-server stand-in in this process (ChatServer.cs), and
// what arrives (connection, subscriptions, channel and private messages) waits until Service()
// hands it to the listener, as the real client does.
using System;
using System.Collections.Generic;

namespace ExitGames.Client.Photon.Chat
{
	public enum ChatState
	{
		Uninitialized,
		ConnectingToFrontEnd,
		ConnectedToFrontEnd,
		Disconnecting,
		Disconnected,
	}

	/// <summary>
	/// The online states a user can set.
	/// </summary>
	public static class ChatUserStatus
	{
		public const int Offline = 0;
		public const int Invisible = 1;
		public const int Online = 2;
		public const int Away = 3;
		public const int DND = 4;
		public const int LFG = 5;
		public const int Playing = 6;
	}

	/// <summary>
	/// The chat application's settings.
	/// </summary>
	public class ChatSettings
	{
		private static ChatSettings _instance;

		public static ChatSettings Instance
		{
			get { return _instance ?? (_instance = new ChatSettings()); }
		}

		public string AppId = "chat";
	}

	/// <summary>
	/// Who connects.
	/// </summary>
	public class AuthenticationValues
	{
		public AuthenticationValues()
		{
		}

		public AuthenticationValues(string userId)
		{
			UserId = userId;
		}

		public string UserId { get; set; }
	}

	/// <summary>
	/// What a chat client reports to.
	/// </summary>
	public interface IChatClientListener
	{
		void DebugReturn(DebugLevel level, string message);

		void OnDisconnected();

		void OnConnected();

		void OnChatStateChange(ChatState state);

		void OnGetMessages(string channelName, string[] senders, object[] messages);

		void OnPrivateMessage(string sender, object message, string channelName);

		void OnSubscribed(string[] channels, bool[] results);

		void OnUnsubscribed(string[] channels);

		void OnStatusUpdate(string user, int status, bool gotMessage, object message);
	}

	/// <summary>
	/// The messages of one channel as this client has them, oldest first.
	/// </summary>
	public class ChatChannel
	{
		public readonly string Name;
		public readonly List<string> Senders = new List<string>();
		public readonly List<object> Messages = new List<object>();

		public ChatChannel(string name)
		{
			Name = name;
		}

		public bool IsPrivate { get; set; }

		/// <summary>
		/// Messages kept at most; 0 keeps all.
		/// </summary>
		public int MessageLimit;

		public int MessageCount
		{
			get { return Messages.Count; }
		}

		public void Add(string sender, object message)
		{
			Senders.Add(sender);
			Messages.Add(message);
			TruncateMessages();
		}

		public void Add(string[] senders, object[] messages)
		{
			Senders.AddRange(senders);
			Messages.AddRange(messages);
			TruncateMessages();
		}

		public void TruncateMessages()
		{
			if (MessageLimit <= 0 || Messages.Count <= MessageLimit)
			{
				return;
			}
			var excess = Messages.Count - MessageLimit;
			Senders.RemoveRange(0, excess);
			Messages.RemoveRange(0, excess);
		}

		public void ClearMessages()
		{
			Senders.Clear();
			Messages.Clear();
		}
	}

	/// <summary>
	/// A user's connection to the chat server.
	/// </summary>
	public class ChatClient
	{
		private readonly IChatClientListener _listener;
		private readonly Queue<Action> _incoming = new Queue<Action>();

		/// <summary>
		/// The protocol argument is ignored in this stub, while Photon Chat uses it to choose the
		/// transport for the connection.
		/// </summary>
		public ChatClient(IChatClientListener listener, ConnectionProtocol protocol = ConnectionProtocol.Udp)
		{
			_listener = listener;
			PublicChannels = new Dictionary<string, ChatChannel>();
			PrivateChannels = new Dictionary<string, ChatChannel>();
		}

		public ChatState State { get; private set; }

		public string UserId { get; private set; }

		public string AppId { get; private set; }

		/// <summary>
		/// Messages kept per channel; 0 keeps all.
		/// </summary>
		public int MessageLimit;

		public readonly Dictionary<string, ChatChannel> PublicChannels;

		public readonly Dictionary<string, ChatChannel> PrivateChannels;

		public bool CanChat
		{
			get { return State == ChatState.ConnectedToFrontEnd; }
		}

		public bool Connect(string appId, string appVersion, AuthenticationValues authValues)
		{
			if (State != ChatState.Uninitialized && State != ChatState.Disconnected)
			{
				return false;
			}
			AppId = appId;
			UserId = authValues == null ? null : authValues.UserId;
			ChangeState(ChatState.ConnectingToFrontEnd);
			ChatServer.Connect(this);
			Enqueue(() =>
			{
				ChangeState(ChatState.ConnectedToFrontEnd);
				_listener.OnConnected();
			});
			return true;
		}

		public void Disconnect()
		{
			if (State == ChatState.Uninitialized || State == ChatState.Disconnected)
			{
				return;
			}
			// Disconnecting and Disconnected are set and OnDisconnected is called at once, before
			// Disconnect returns, unlike Photon Chat, where the disconnect reaches the listener
			// later through Service().
			ChangeState(ChatState.Disconnecting);
			ChatServer.Disconnect(this);
			PublicChannels.Clear();
			PrivateChannels.Clear();
			ChangeState(ChatState.Disconnected);
			_listener.OnDisconnected();
		}

		/// <summary>
		/// Hands what came in since the last call to the listener.
		/// </summary>
		public void Service()
		{
			while (true)
			{
				Action next;
				lock (_incoming)
				{
					if (_incoming.Count == 0)
					{
						return;
					}
					next = _incoming.Dequeue();
				}
				next();
			}
		}

		public bool Subscribe(string[] channels)
		{
			return Subscribe(channels, 0);
		}

		/// <summary>
		/// Joins the channels; up to messagesFromHistory earlier messages of each come with it.
		/// </summary>
		public bool Subscribe(string[] channels, int messagesFromHistory)
		{
			if (!CanChat || channels == null || channels.Length == 0)
			{
				return false;
			}
			ChatServer.Subscribe(this, channels, messagesFromHistory);
			return true;
		}

		public bool Unsubscribe(string[] channels)
		{
			if (!CanChat || channels == null || channels.Length == 0)
			{
				return false;
			}
			ChatServer.Unsubscribe(this, channels);
			return true;
		}

		public bool PublishMessage(string channelName, object message)
		{
			if (!CanChat || string.IsNullOrEmpty(channelName) || !PublicChannels.ContainsKey(channelName))
			{
				return false;
			}
			ChatServer.Publish(this, channelName, message);
			return true;
		}

		public bool SendPrivateMessage(string target, object message)
		{
			if (!CanChat || string.IsNullOrEmpty(target))
			{
				return false;
			}
			ChatServer.SendPrivate(this, target, message);
			return true;
		}

		public bool SetOnlineStatus(int status)
		{
			return SetOnlineStatus(status, null);
		}

		public bool SetOnlineStatus(int status, object message)
		{
			if (!CanChat)
			{
				return false;
			}
			ChatServer.SetStatus(this, status, message);
			return true;
		}

		public string GetPrivateChannelNameByUser(string userName)
		{
			return string.Format("{0}:{1}", UserId, userName);
		}

		public bool TryGetChannel(string channelName, out ChatChannel channel)
		{
			return PublicChannels.TryGetValue(channelName, out channel)
				|| PrivateChannels.TryGetValue(channelName, out channel);
		}

		public bool TryGetChannel(string channelName, bool isPrivate, out ChatChannel channel)
		{
			return isPrivate
				? PrivateChannels.TryGetValue(channelName, out channel)
				: PublicChannels.TryGetValue(channelName, out channel);
		}

		internal void Enqueue(Action action)
		{
			lock (_incoming)
			{
				_incoming.Enqueue(action);
			}
		}

		internal void Subscribed(string[] channels, List<KeyValuePair<string, object>>[] histories)
		{
			Enqueue(() =>
			{
				var results = new bool[channels.Length];
				for (var i = 0; i < channels.Length; i++)
				{
					ChatChannel channel;
					if (!PublicChannels.TryGetValue(channels[i], out channel))
					{
						channel = new ChatChannel(channels[i]) { MessageLimit = MessageLimit };
						PublicChannels.Add(channels[i], channel);
					}
					// Every requested channel is reported as joined in this stub, while Photon
					// Chat passes on the server's result for each channel.
					results[i] = true;
					if (histories[i].Count > 0)
					{
						foreach (var entry in histories[i])
						{
							channel.Add(entry.Key, entry.Value);
						}
					}
				}
				_listener.OnSubscribed(channels, results);
			});
		}

		internal void Unsubscribed(string[] channels)
		{
			Enqueue(() =>
			{
				foreach (var channel in channels)
				{
					PublicChannels.Remove(channel);
				}
				_listener.OnUnsubscribed(channels);
			});
		}

		internal void ChannelMessage(string channelName, string sender, object message)
		{
			Enqueue(() =>
			{
				ChatChannel channel;
				if (!PublicChannels.TryGetValue(channelName, out channel))
				{
					return;
				}
				channel.Add(sender, message);
				_listener.OnGetMessages(channelName, new[] { sender }, new[] { message });
			});
		}

		internal void PrivateMessage(string sender, string other, object message)
		{
			Enqueue(() =>
			{
				var channelName = GetPrivateChannelNameByUser(other);
				ChatChannel channel;
				if (!PrivateChannels.TryGetValue(channelName, out channel))
				{
					channel = new ChatChannel(channelName) { IsPrivate = true, MessageLimit = MessageLimit };
					PrivateChannels.Add(channelName, channel);
				}
				channel.Add(sender, message);
				_listener.OnPrivateMessage(sender, message, channelName);
			});
		}

		private void ChangeState(ChatState state)
		{
			State = state;
			_listener.OnChatStateChange(state);
		}
	}
}
