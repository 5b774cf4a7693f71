using System;
using System.Collections.Generic;
using System.Linq;

namespace DravaRix
{
    public static class XDictionary
    {
        /// <summary> Does this dictionary <see cref="KeyValuePair{TKey,TValue}"/> contents equal that of the <paramref name="otherDictionary"/>, </summary>
        public static bool ContentEquals<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, Dictionary<TKey, TValue> otherDictionary)
        {
            // A null on either side is treated as an empty dictionary, so null equals empty. Both
            // sides are ordered by key so that insertion order does not affect the result; this
            // needs keys that can be ordered, and values are compared with their default equality.
            return (otherDictionary ?? new Dictionary<TKey, TValue>()).OrderBy(kvp => kvp.Key).SequenceEqual((dictionary ?? new Dictionary<TKey, TValue>()).OrderBy(kvp => kvp.Key));
        }

        /// <summary> Gets the value of paramref name="key" or the default value if it's not in this <paramref name="dictionary"/>. </summary>
        public static TValue Get<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
        {
            TValue value;
            // The return value of TryGetValue is ignored on purpose: a miss leaves value at
            // default(TValue), so a missing key and a stored default look the same to the caller.
            dictionary.TryGetValue(key, out value);
            return value;
        }

        /// <summary>
        /// Gets the value of paramref name="key" or the default value if it's not in this <paramref name="dictionary"/>.
        /// If the value requested did not exist, the new value returned by <paramref name="defaultValue"/> should be cached.
        /// </summary>
        public static TValue Get<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, Func<TValue> defaultValue)
        {
            TValue value;
            // The factory runs only on a miss, and its result is returned without being stored, so
            // the next miss for the same key calls it again.
            return dictionary.TryGetValue(key, out value) ? value : defaultValue();
        }

        /// <summary> Returns a copy of 'Dictionary[key]' values in the order provided at <paramref name="keys"/>. </summary>
        public static IEnumerable<TValue> GetValues<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, IEnumerable<TKey> keys)
        {
            // Lookups are deferred until enumeration, and a missing key throws
            // KeyNotFoundException at the point it is reached, after earlier values have already
            // been yielded.
            foreach (var key in keys)
                yield return dictionary[key];
        }

        /// <summary> Returns a copy of each 'Dictionary[key]' value in the order provided at <paramref name="keys"/> and ignores missing keys. </summary>
        public static IEnumerable<TValue> GetValuesSafe<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, IEnumerable<TKey> keys)
        {
            // Missing keys are skipped, so the result can be shorter than keys and its positions
            // no longer line up with them.
            foreach (var key in keys)
            {
                TValue value;
                if (dictionary.TryGetValue(key, out value)) yield return value;
            }
        }

        /// <summary> Returns a copy of 'Dictionary[key...]' values per the keys provided in <paramref name="keys"/>. </summary>
        public static IEnumerable<TValue> GetManyValues<TKey, TValue>(this IDictionary<TKey, List<TValue>> dictionary, IEnumerable<TKey> keys)
        {
            // Lists are flattened in key order; a key given twice yields its list twice, and a
            // missing key throws during enumeration.
            foreach (var key in keys)
                foreach (var value in dictionary[key])
                    yield return value;
        }

        /// <summary> Returns a copy of each 'Dictionary[key...]' value per the keys provided in <paramref name="keys"/> and ignores missing keys. </summary>
        public static IEnumerable<TValue> GetManyValuesSafe<TKey, TValue>(this IDictionary<TKey, List<TValue>> dictionary, IEnumerable<TKey> keys)
        {
            // Deferred enumeration reads each list as it is reached, so changing a list while
            // iterating the result throws from the list enumerator.
            foreach (var key in keys)
            {
                List<TValue> values;
                if (dictionary.TryGetValue(key, out values)) foreach (var value in values) yield return value;
            }
        }

        /// <summary> Gets the first (only) matching key to the value provided, or the default value if not found. </summary>
        public static TKey GetKeyOf<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TValue value)
        {
            return dictionary.TryGetKeyOf(value, out var key) ? key : default(TKey);
        }

        /// <summary> Returns whether the first (only) matching key to the value provided was found. Otherwise, sets <paramref name="key"/> to the default value. </summary>
        public static bool TryGetKeyOf<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TValue value, out TKey key)
        {
            // Linear scan over every entry, so the cost grows with the dictionary size. When
            // several keys share the value, the key returned is whichever the dictionary
            // enumerates first, and enumeration order is not a sorted order.
            foreach (var kvp in dictionary)
                if (Equals(value, kvp.Value))
                { key = kvp.Key; return true; }

            // Reached only when no value matched, including on an empty dictionary; the out key is
            // then default(TKey), which for a reference or nullable key is null.
            key = default(TKey);
            return false;
        }

        /// <summary> Gets the first (only) matching key to the value provided, or the default value if not found. </summary>
        public static TKey GetKeyOf<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TValue value, Func<TKey> defaultKey)
        {
            foreach (var kvp in dictionary)
                if (Equals(value, kvp.Value)) return kvp.Key;

            return defaultKey();
        }

        /// <summary> Returns whether the first (only) matching key to the value provided was found. Otherwise, sets <paramref name="key"/> to the default value. </summary>
        public static bool TryGetKeyOf<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TValue value, Func<TKey> defaultKey, out TKey key)
        {
            foreach (var kvp in dictionary)
                if (Equals(value, kvp.Value))
                { key = kvp.Key; return true;}

            // The fallback factory runs only when no value matched, so its cost or side effects
            // apply only to misses.
            key = defaultKey();
            return false;
        }

        /// <summary> Tries to get a value corresponding to <paramref name="key"/>, or creates a new one to assign it to and return. </summary>
        public static TValue SafeGet<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, Func<TValue> constructor)
        {
            TValue mutable;
            if (dictionary.TryGetValue(key, out mutable)) return mutable;
            // Unlike the Get overload with a factory, a miss stores the constructed value under
            // the key, so later lookups return that same instance.
            return (dictionary[key] = constructor());
        }

        /// <summary> Tries to get a value corresponding to <paramref name="key"/>, or creates a new one to assign it to and return. </summary>
        public static TValue GetMutable<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key) where TValue : new()
        {
            // A miss inserts a new TValue(); for a value type that is a zeroed copy, so changes to
            // the returned value do not reach the stored entry.
            TValue mutable;
            if (dictionary.TryGetValue(key, out mutable)) return mutable;
            else return dictionary[key] = new TValue();
        }

        #region Multi-Value Arrays
        /// <summary> Returns a copy of all values per the <paramref name="key"/>. </summary>
        public static IEnumerable<TValue> Throughout<TKey, TValue>(this Dictionary<TKey, TValue[]> dictionary, TKey key)
        {
            // A missing key yields an empty sequence rather than throwing, which makes this usable
            // straight in a foreach.
            TValue[] values;
            if (dictionary.TryGetValue(key, out values))
                foreach (var value in values)
                    yield return value;
        }

        /// <summary> Gets the index of the provided value within the array at the provided key, or -1 if either thing was not found. </summary>
        public static int IndexOf<TKey, TValue>(this Dictionary<TKey, TValue[]> dictionary, TKey key, TValue value)
        {
            TValue[] values;
            if (dictionary.TryGetValue(key, out values))
                return values.IndexOf(value);

            // -1 covers both a missing key and a missing element, so callers cannot tell which
            // case happened from the result.
            return -1;
        }

        /// <summary> Gets the first index of an element matching the given predicate, or -1 if either the key or element was not found. </summary>
        public static int IndexOf<TKey, TValue>(this Dictionary<TKey, TValue[]> dictionary, TKey key, Predicate<TValue> predicate)
        {
            TValue[] values;
            if (dictionary.TryGetValue(key, out values))
                return values.IndexOf(predicate);

            return -1;
        }

        /// <summary> Gets the index of the last occurrence of the provided value within the array at the provided key, or -1 if either thing was not found. </summary>
        public static int LastIndexOf<TKey, TValue>(this Dictionary<TKey, TValue[]> dictionary, TKey key, TValue value)
        {
            TValue[] values;
            if (dictionary.TryGetValue(key, out values))
                return values.LastIndexOf<TValue>(value);

            return -1;
        }

        /// <summary> Gets the first index of an element matching the given predicate, or -1 if either the key or element was not found. </summary>
        public static int LastIndexOf<TKey, TValue>(this Dictionary<TKey, TValue[]> dictionary, TKey key, Predicate<TValue> predicate)
        {
            TValue[] values;
            if (dictionary.TryGetValue(key, out values))
                return values.LastIndexOf(predicate);

            return -1;
        }

        /// <summary> Returns whether or not the provided value is contained within the array at the provided key. </summary>
        public static bool Contains<TKey, TValue>(this Dictionary<TKey, TValue[]> dictionary, TKey key, TValue value)
        {
            TValue[] values;
            // Contains agrees with IndexOf here: the same lookup is used and any index of zero or
            // more counts as found.
            return dictionary.TryGetValue(key, out values) && values.IndexOf<TValue>(value) >= 0;
        }

        /// <summary> Returns the value matching the given predicate, or the default value if either the key or element was not found. </summary>
        public static TValue Find<TKey, TValue>(this Dictionary<TKey, TValue[]> dictionary, TKey key, Predicate<TValue> predicate)
        {
            TValue[] values;
            if (dictionary.TryGetValue(key, out values))
            {
                // This resolves the match position first and then reads the element, so a match
                // that is default(TValue) cannot be told apart from a miss.
                var index = values.IndexOf(predicate);
                if (index >= 0) return values[index];
            }

            return default(TValue);
        }
        #endregion

        #region Multi-Value Lists
        /// <summary> Returns a copy of all values per the <paramref name="key"/>. </summary>
        public static IEnumerable<TValue> Throughout<TKey, TValue>(this Dictionary<TKey, List<TValue>> dictionary, TKey key)
        {
            List<TValue> values;
            if (dictionary.TryGetValue(key, out values))
                foreach (var value in values)
                    yield return value;
        }

        /// <summary> Gets the index of the provided value within the list at the provided key, or -1 if either thing was not found. </summary>
        public static int IndexOf<TKey, TValue>(this Dictionary<TKey, List<TValue>> dictionary, TKey key, TValue value)
        {
            List<TValue> values;
            if (dictionary.TryGetValue(key, out values))
                return values.IndexOf(value);

            return -1;
        }

        /// <summary> Gets the first index of an element matching the given predicate, or -1 if either the key provided is missing or the element wasn't found. </summary>
        public static int IndexOf<TKey, TValue>(this Dictionary<TKey, List<TValue>> dictionary, TKey key, Predicate<TValue> predicate)
        {
            List<TValue> values;
            if (dictionary.TryGetValue(key, out values))
                return values.IndexOf(predicate);

            return -1;
        }

        /// <summary> Gets the first index of an element matching the given predicate, or -1 if either the key provided is missing or the element wasn't found. </summary>
        public static int IndexOf<TKey, TParam, TValue>(this Dictionary<TKey, List<TValue>> dictionary, TKey key, Func<TValue, TParam, bool> predicate, TParam param)
        {
            List<TValue> values;
            if (dictionary.TryGetValue(key, out values))
                return values.IndexOf(predicate, param);

            return -1;
        }

        /// <summary> Gets the first index of an element matching the given predicate, or -1 if either the key provided is missing or the element wasn't found. </summary>
        public static int IndexOf<TKey, TParam1, TParam2, TValue>(this Dictionary<TKey, List<TValue>> dictionary, TKey key, Func<TValue, TParam1, TParam2, bool> predicate, TParam1 param1, TParam2 param2)
        {
            List<TValue> values;
            if (dictionary.TryGetValue(key, out values))
                return values.IndexOf(predicate, param1, param2);

            return -1;
        }

        /// <summary> Gets the index of the progressively last index of the provided value within the list at the provided key, or -1 if either thing was not found. </summary>
        public static int LastIndexOf<TKey, TValue>(this Dictionary<TKey, List<TValue>> dictionary, TKey key, TValue value)
        {
            List<TValue> values;
            if (dictionary.TryGetValue(key, out values))
                return values.LastIndexOf(value);

            return -1;
        }

        /// <summary> Gets the progressively last index of an element matching the given predicate, or -1 if either the key provided is missing or the element wasn't found. </summary>
        public static int LastIndexOf<TKey, TValue>(this Dictionary<TKey, List<TValue>> dictionary, TKey key, Predicate<TValue> predicate)
        {
            List<TValue> values;
            if (dictionary.TryGetValue(key, out values))
                return values.LastIndexOf(predicate);

            return -1;
        }

        /// <summary> Gets the progressively last index of an element matching the given predicate, or -1 if either the key provided is missing or the element wasn't found. </summary>
        public static int LastIndexOf<TKey, TParam, TValue>(this Dictionary<TKey, List<TValue>> dictionary, TKey key, Func<TValue, TParam, bool> predicate, TParam param)
        {
            List<TValue> values;
            if (dictionary.TryGetValue(key, out values))
                return values.LastIndexOf(predicate, param);

            return -1;
        }

        /// <summary> Gets the progressively last index of an element matching the given predicate, or -1 if either the key provided is missing or the element wasn't found. </summary>
        public static int LastIndexOf<TKey, TParam1, TParam2, TValue>(this Dictionary<TKey, List<TValue>> dictionary, TKey key, Func<TValue, TParam1, TParam2, bool> predicate, TParam1 param1, TParam2 param2)
        {
            List<TValue> values;
            if (dictionary.TryGetValue(key, out values))
                return values.LastIndexOf(predicate, param1, param2);

            return -1;
        }

        /// <summary> Returns whether or not the provided value is contained within the list at the provided key. </summary>
        public static bool Contains<TKey, TValue>(this Dictionary<TKey, List<TValue>> dictionary, TKey key, TValue value)
        {
            List<TValue> values;
            return dictionary.TryGetValue(key, out values) && values.Contains(value);
        }

        /// <summary> Gets the first element matching the given predicate, or the default value if either the key provided is missing or the element wasn't found. </summary>
        public static TValue Find<TKey, TValue>(this Dictionary<TKey, List<TValue>> dictionary, TKey key, Predicate<TValue> predicate)
        {
            List<TValue> values;
            if (dictionary.TryGetValue(key, out values))
                return values.Find(predicate);

            return default(TValue);
        }

        /// <summary> Gets the first element matching the given predicate, or the default value if either the key provided is missing or the element wasn't found. </summary>
        public static TValue Find<TKey, TParam, TValue>(this Dictionary<TKey, List<TValue>> dictionary, TKey key, Func<TValue, TParam, bool> predicate, TParam param)
        {
            List<TValue> values;
            if (dictionary.TryGetValue(key, out values))
                return values.Find(predicate, param);

            return default(TValue);
        }

        /// <summary> Gets the first element matching the given predicate, or the default value if either the key provided is missing or the element wasn't found. </summary>
        public static TValue Find<TKey, TParam1, TParam2, TParam3, TValue>(this Dictionary<TKey, List<TValue>> dictionary, TKey key, Func<TValue, TParam1, TParam2, TParam3, bool> predicate, TParam1 param1, TParam2 param2, TParam3 param3)
        {
            List<TValue> values;
            if (dictionary.TryGetValue(key, out values))
                return values.Find(predicate, param1, param2, param3);

            return default(TValue);
        }

        /// <summary> Gets the first element matching the given predicate, or the default value if either the key provided is missing or the element wasn't found. </summary>
        public static TValue Find<TKey, TParam1, TParam2, TValue>(this Dictionary<TKey, List<TValue>> dictionary, TKey key, Func<TValue, TParam1, TParam2, bool> predicate, TParam1 param1, TParam2 param2)
        {
            List<TValue> values;
            if (dictionary.TryGetValue(key, out values))
                return values.Find(predicate, param1, param2);

            return default(TValue);
        }

        /// <summary> Adds a <paramref name="value"/> to the list corresponding to the given <paramref name="key"/>. </summary>
        public static void AddToList<TKey, TValue>(this Dictionary<TKey, List<TValue>> dictionary, TKey key, TValue value)
        {
            List<TValue> list;
            // A missing key gets a new list that holds the value, so a key present here never maps
            // to a list that was empty from the start.
            if (dictionary.TryGetValue(key, out list)) list.Add(value);
            else { (dictionary[key] = new List<TValue>()).Add(value); }
        }

        /// <summary> Adds a <paramref name="value"/> to the list corresponding to the given <paramref name="key"/> </summary>
        public static void AddToListIfMissing<TKey, TValue>(this Dictionary<TKey, List<TValue>> dictionary, TKey key, TValue value)
        {
            List<TValue> list;
            // On a missing key the new list starts with just this value, so a duplicate check is
            // only needed when the list already exists.
            if (dictionary.TryGetValue(key, out list)) list.AddIfMissing(value);
            else { (dictionary[key] = new List<TValue>()).Add(value); }
        }

        /// <summary> Returns whether or the <paramref name="value"/> corresponding to the given <paramref name="key"/> was removed. </summary>
        public static bool RemoveFromList<TKey, TValue>(this Dictionary<TKey, List<TValue>> dictionary, TKey key, TValue value)
        {
            List<TValue> list;
            if (dictionary.TryGetValue(key, out list))
            {
                // Remove reports false when the value is absent, so the entry is left alone even
                // if its list is already empty; only an actual removal can drop the key.
                if (!list.Remove(value)) return false;
                // Remove the dictionary entry if the list is empty
                if (list.Count <= 0) dictionary.Remove(key);
                return true;
            }
            else { throw new Exception(DravaRix.XString.Format("There is no {0} at {1}, hence {2} cannot be removed from it.", typeof(List<TValue>), key, value)); }
        }

        /// <summary> Adds the given range of <paramref name="values"/> to the list corresponding to the given <paramref name="key"/>. </summary>
        public static void AddRangeToList<TKey, TValue>(this Dictionary<TKey, List<TValue>> dictionary, TKey key, IEnumerable<TValue> values)
        {
            List<TValue> list;
            // A missing key gets a new list even when values is empty, so this can leave an empty
            // list stored, which RemoveFromList would only clean up later.
            if (dictionary.TryGetValue(key, out list)) list.AddRange(values);
            else { (dictionary[key] = new List<TValue>()).AddRange(values); }
        }

        /// <summary> Returns whether or not any values corresponding to the appropriate key option result match the specified <paramref name="match"/> conditions and were removed. </summary>
        public static bool RemoveAll<TKey, TValue>(this Dictionary<TKey, List<TValue>> dictionary, TKey key, Predicate<TValue> match)
        {
            List<TValue> list;
            // Unlike RemoveFromList, a missing key returns false instead of throwing, and a list
            // left empty stays stored under its key.
            return dictionary.TryGetValue(key, out list) && list.RemoveAll(match) > 0;
        }
        #endregion
    }
}
