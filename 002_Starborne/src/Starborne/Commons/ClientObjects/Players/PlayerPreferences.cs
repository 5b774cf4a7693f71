/*
 * Stores a player's preferences as string key-value pairs, which MongoDB keeps as an array of
 * key-value documents, and offers typed setters and getters that convert values to and from text.
 * Getters never throw for a missing key: GetString returns an empty string, and the number getters
 * return 0 when the key is missing or its text does not parse. HasKey is the way to tell a stored
 * 0 from an absent key.
 */
using MongoDB.Bson.Serialization.Attributes;
using Starborne.Commons.Entities;
using System.Collections.Generic;
using System.Globalization;
using MongoDB.Bson.Serialization.Options;

namespace Starborne.Commons.ClientObjects.Players {
    public class PlayerPreferences : AEntity<int> {
        /// <summary>
        /// Core key-value dictionary. Use wrapper methods to handle data
        /// </summary>
        [BsonElement("vals")]
        [BsonDictionaryOptions(DictionaryRepresentation.ArrayOfDocuments)]
        public Dictionary<string, string> Values { get; set; }

        public short PlayerId {
            get; private set;
        }

        public PlayerPreferences(short playerId) {
            PlayerId = playerId;
            Values = new Dictionary<string, string>();
        }

        public void SetString(string key, string value)
        {
            if (Values.ContainsKey(key))
            {
                Values[key] = value;
            }
            else
            {
                Values.Add(key, value);
            }
        }

        /// <summary>
        /// Formats with the current culture, the same culture that float.TryParse uses in GetFloat.
        /// </summary>
        public void SetFloat(string key, float value)
        {
            SetString(key, value.ToString(CultureInfo.CurrentCulture));
        }

        public void SetInt(string key, int value)
        {
            SetString(key, value.ToString());
        }

        public void SetLong(string key, long value)
        {
            SetString(key, value.ToString());
        }

        public string GetString(string key)
        {
            if (Values.ContainsKey(key)) return Values[key];
            return string.Empty;
        }

        public float GetFloat(string key)
        {
            float result;
            float.TryParse(GetString(key), out result);
            return result;
        }

        /// <summary>
        /// int.TryParse leaves result at 0 on failure, so a stored "3.5" and a missing key both
        /// read as 0.
        /// </summary>
        public int GetInt(string key)
        {
            int result;
            int.TryParse(GetString(key), out result);
            return result;
        }

        public long GetLong(string key)
        {
            long result;
            long.TryParse(GetString(key), out result);
            return result;
        }

        public bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }
    }
}
