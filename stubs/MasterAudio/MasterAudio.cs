// Stand-in for the MasterAudio sound manager (DarkTonic.MasterAudio), which no registry serves.
// Nothing is played: it keeps the playlist started last and each bus's volume, so the client's
// calls run and read back what they set.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
	/// <summary>
	/// A bus that sound groups play through, with the volume it started with and the one it has.
	/// </summary>
	public class GroupBus
	{
		public string busName;

		public float volume = 1f;

		public float OriginalVolume = 1f;
	}

	/// <summary>
	/// Plays sound groups, playlists and custom events by name; with no audio device, it only
	/// keeps their state.
	/// </summary>
	public static class MasterAudio
	{
		static readonly Dictionary<string, GroupBus> buses = new Dictionary<string, GroupBus>();

		/// <summary>
		/// The playlist started last, or null.
		/// </summary>
		public static string CurrentPlaylistName { get; private set; }

		public static void StartPlaylist(string playlistName)
		{
			CurrentPlaylistName = playlistName;
		}

		public static void PlaySound(string sType)
		{
		}

		public static void PlaySoundAndForget(string sType, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null)
		{
		}

		public static void PlaySound3DAtTransform(string sType, Transform sourceTrans, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null)
		{
		}

		public static void FireCustomEvent(string customEventName, Transform originObject)
		{
		}

		/// <summary>
		/// The bus of that name, made at full volume the first time it is asked for.
		/// </summary>
		public static GroupBus GrabBusByName(string busName)
		{
			GroupBus bus;
			if (!buses.TryGetValue(busName, out bus))
			{
				bus = new GroupBus { busName = busName };
				buses.Add(busName, bus);
			}
			return bus;
		}

		/// <summary>
		/// Sets the bus to the new volume (at once, as nothing is heard fading) and calls the
		/// callback.
		/// </summary>
		public static void FadeBusToVolume(string busName, float newVolume, float fadeTime, Action completionCallback = null)
		{
			GrabBusByName(busName).volume = newVolume;
			completionCallback?.Invoke();
		}
	}
}
