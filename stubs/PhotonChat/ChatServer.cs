// Stand-in for the Photon Chat server: a chat server in this process that the ChatClient
// stand-in talks to. It keeps who is connected and which channels each user joined, hands a
// channel message to every subscriber of the channel (the sender too), and a private message to
// its user and back to the sender. Each channel keeps its last messages for newcomers.
using System.Collections.Generic;
using System.Linq;

namespace ExitGames.Client.Photon.Chat
{
	/// <summary>
	/// The chat server in this process.
	/// </summary>
	internal static class ChatServer
	{
		private const int HistoryKept = 100;

		private static readonly object Sync = new object();
		private static readonly List<ChatClient> Clients = new List<ChatClient>();
		private static readonly Dictionary<string, HashSet<ChatClient>> Subscribers = new Dictionary<string, HashSet<ChatClient>>();
		private static readonly Dictionary<string, List<KeyValuePair<string, object>>> History = new Dictionary<string, List<KeyValuePair<string, object>>>();

		public static void Connect(ChatClient client)
		{
			lock (Sync)
			{
				Clients.Add(client);
			}
		}

		public static void Disconnect(ChatClient client)
		{
			lock (Sync)
			{
				Clients.Remove(client);
				foreach (var subscribers in Subscribers.Values)
				{
					subscribers.Remove(client);
				}
			}
		}

		public static void Subscribe(ChatClient client, string[] channels, int messagesFromHistory)
		{
			var histories = new List<KeyValuePair<string, object>>[channels.Length];
			lock (Sync)
			{
				for (var i = 0; i < channels.Length; i++)
				{
					HashSet<ChatClient> subscribers;
					if (!Subscribers.TryGetValue(channels[i], out subscribers))
					{
						Subscribers.Add(channels[i], subscribers = new HashSet<ChatClient>());
					}
					subscribers.Add(client);

					List<KeyValuePair<string, object>> history;
					History.TryGetValue(channels[i], out history);
					histories[i] = history == null || messagesFromHistory <= 0
						? new List<KeyValuePair<string, object>>()
						: history.Skip(System.Math.Max(0, history.Count - messagesFromHistory)).ToList();
				}
			}
			client.Subscribed(channels, histories);
		}

		public static void Unsubscribe(ChatClient client, string[] channels)
		{
			lock (Sync)
			{
				foreach (var channel in channels)
				{
					HashSet<ChatClient> subscribers;
					if (Subscribers.TryGetValue(channel, out subscribers))
					{
						subscribers.Remove(client);
					}
				}
			}
			client.Unsubscribed(channels);
		}

		public static void Publish(ChatClient sender, string channel, object message)
		{
			ChatClient[] receivers;
			lock (Sync)
			{
				HashSet<ChatClient> subscribers;
				if (!Subscribers.TryGetValue(channel, out subscribers) || !subscribers.Contains(sender))
				{
					return;
				}
				receivers = subscribers.ToArray();

				List<KeyValuePair<string, object>> history;
				if (!History.TryGetValue(channel, out history))
				{
					History.Add(channel, history = new List<KeyValuePair<string, object>>());
				}
				history.Add(new KeyValuePair<string, object>(sender.UserId, message));
				if (history.Count > HistoryKept)
				{
					history.RemoveAt(0);
				}
			}
			foreach (var receiver in receivers)
			{
				receiver.ChannelMessage(channel, sender.UserId, message);
			}
		}

		public static void SendPrivate(ChatClient sender, string target, object message)
		{
			ChatClient[] receivers;
			lock (Sync)
			{
				receivers = Clients.Where(c => c.UserId == target).ToArray();
			}
			foreach (var receiver in receivers)
			{
				receiver.PrivateMessage(sender.UserId, sender.UserId, message);
			}
			sender.PrivateMessage(sender.UserId, target, message);
		}

		public static void SetStatus(ChatClient client, int status, object message)
		{
			// No friend lists are kept, so a status change reaches nobody.
		}
	}
}
