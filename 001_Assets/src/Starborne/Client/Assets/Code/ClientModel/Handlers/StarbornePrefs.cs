/*
 * Holds one shared PlayerPreferences object and forwards typed get and set calls to it.
 * GetFromPrefs and SetToPrefs store whole objects as JSON under a single string key. Nothing here
 * sends a change on its own; Save sends the whole Preferences object to the server, and only for
 * non-admin players.
 */
using Newtonsoft.Json;
using Prosper;
using Starborne.Commons.ClientObjects.Players;
using Starborne.Commons.Networking;
using UnityEngine;

namespace Starborne.Client.Assets.Code.ClientModel.Handlers {

	public static class StarbornePrefs {

		private static PlayerPreferences _preferences;
		public static PlayerPreferences Preferences {
			// Created lazily on the first read for the current player's Id, so Player.Me must be
			// set before the first access; SetPreferences replaces the object outright.
			get { return _preferences ?? (_preferences = new PlayerPreferences(Player.Me.Id)); }
			set { _preferences = value; }
		}

		public static void SetPreferences(PlayerPreferences playerPrefs) {
			Preferences = playerPrefs;
		}

		/// <summary>
		/// Sends prefs to server for persistence
		/// </summary>
		public static void Save() {
			if (!Player.Me.IsAdmin) { // Don't save admin prefs - those should be defaults.
				NetworkRelay.SendOperation(OperationCode.UpdateUserPreference, new ParameterPair(ParameterCode.PlayerPreferences, Preferences));
			}
		}

		public static bool HasKey(string key) {
			return Preferences.HasKey(key);
		}

		public static void SetString(string key, string value) {
			Preferences.SetString(key, value);
		}
		public static void SetFloat(string key, float value) {
			Preferences.SetFloat(key, value);
		}
		public static void SetInt(string key, int value) {
			Preferences.SetInt(key, value);
		}
		public static void SetLong(string key, long value) {
			Preferences.SetLong(key, value);
		}

		public static string GetString(string key) {
			return Preferences.GetString(key);
		}
		public static float GetFloat(string key) {
			return Preferences.GetFloat(key);
		}
		public static int GetInt(string key) {
			return Preferences.GetInt(key);
		}
		public static long GetLong(string key) {
			return Preferences.GetLong(key);
		}

		/// <summary>
		/// A missing key logs a warning and unreadable JSON is swallowed, and both give default(T).
		/// A caller asking for an int sees 0 in either case, the same as a stored 0.
		/// </summary>
		public static T GetFromPrefs<T>(string key) {
			if (!HasKey(key)) {
				Debug.LogWarning(string.Concat("No StarbornePrefs for " + key));
				return default(T);
			}

			string json = GetString(key);
			try {
				return JsonConvert.DeserializeObject<T>(json);
			} catch (System.Exception) {
				return default(T);
			}
		}

		/// <summary>
		/// Stores the serialized text through SetString only; call Save afterwards to send it.
		/// </summary>
		public static void SetToPrefs<T>(string key, T obj) {
			string json = JsonConvert.SerializeObject(obj);

			SetString(key, json);
		}
	}
}
