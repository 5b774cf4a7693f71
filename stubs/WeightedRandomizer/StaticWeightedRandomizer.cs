// Stand-in for the weighted randomizer library (Weighted_Randomizer.StaticWeightedRandomizer),
// which no registry serves: a seeded weighted pick over a set of keys, implementing the
// IWeightedRandomizer interface that the library declares. The map generator draws from it.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Weighted_Randomizer
{
	/// <summary>
	/// Keys with integer weights, picked at random with a chance of weight / TotalWeight. The same
	/// seed, keys and weights, added in the same order, give the same picks.
	/// </summary>
	public class StaticWeightedRandomizer<TKey> : IWeightedRandomizer<TKey>
	{
		private readonly Random _random;
		private readonly List<TKey> _keys = new List<TKey>();
		private readonly Dictionary<TKey, int> _weights = new Dictionary<TKey, int>();
		private long _totalWeight;

		public StaticWeightedRandomizer(int seed)
		{
			_random = new Random(seed);
		}

		public long TotalWeight
		{
			get { return _totalWeight; }
		}

		public int Count
		{
			get { return _keys.Count; }
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		public int this[TKey key]
		{
			get { return GetWeight(key); }
			set { SetWeight(key, value); }
		}

		public TKey NextWithReplacement()
		{
			return _keys[PickIndex()];
		}

		public TKey NextWithRemoval()
		{
			var key = _keys[PickIndex()];
			Remove(key);
			return key;
		}

		/// <summary>
		/// Adds the key with a weight of 1.
		/// </summary>
		public void Add(TKey key)
		{
			Add(key, 1);
		}

		public void Add(TKey key, int weight)
		{
			if (weight < 0)
				throw new ArgumentOutOfRangeException("weight", "A weight can't be negative.");
			if (_weights.ContainsKey(key))
				throw new ArgumentException("The key is already in the randomizer.", "key");
			_keys.Add(key);
			_weights.Add(key, weight);
			_totalWeight += weight;
		}

		public int GetWeight(TKey key)
		{
			int weight;
			if (!_weights.TryGetValue(key, out weight))
				throw new KeyNotFoundException("The key is not in the randomizer.");
			return weight;
		}

		public void SetWeight(TKey key, int weight)
		{
			if (weight < 0)
				throw new ArgumentOutOfRangeException("weight", "A weight can't be negative.");
			_totalWeight += weight - GetWeight(key);
			_weights[key] = weight;
		}

		public bool Remove(TKey key)
		{
			int weight;
			if (!_weights.TryGetValue(key, out weight))
				return false;
			_weights.Remove(key);
			_keys.Remove(key);
			_totalWeight -= weight;
			return true;
		}

		public bool Contains(TKey key)
		{
			return _weights.ContainsKey(key);
		}

		public void Clear()
		{
			_keys.Clear();
			_weights.Clear();
			_totalWeight = 0;
		}

		public void CopyTo(TKey[] array, int arrayIndex)
		{
			_keys.CopyTo(array, arrayIndex);
		}

		public IEnumerator<TKey> GetEnumerator()
		{
			return _keys.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// Draws a number below TotalWeight and returns the index of the key whose share of the
		/// running sum holds it; keys of weight 0 are never picked.
		/// </summary>
		private int PickIndex()
		{
			if (_totalWeight <= 0)
				throw new InvalidOperationException("There is no key of positive weight to pick.");
			var roll = _random.NextInt64(_totalWeight);
			for (var i = 0; i < _keys.Count; i++)
			{
				roll -= _weights[_keys[i]];
				if (roll < 0)
					return i;
			}
			throw new InvalidOperationException("The weights are out of step with the total.");
		}
	}
}
