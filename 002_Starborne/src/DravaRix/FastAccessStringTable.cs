using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;


namespace DravaRix
{
	/// <summary>
	/// Keys stay sorted ascending in _hashes, with _values kept parallel by index, so binary and
	/// interpolated searches can work over the first _count slots.
	/// </summary>
	public class FastAccessStringTable : IDictionary<int, string>
	{
		#region Properties
		private int[] _hashes;
		private string[] _values;
		private int _count;

		public int Count { get { return _count; } }
		public int Capacity { get { return _values.Length; } }

		/// <summary>
		/// One-entry lookup cache; int.MinValue with index -1 means empty, and every removal, bulk
		/// add or clear must reset both.
		/// </summary>
		private int _cachedHash = int.MinValue;
		private int _cachedIndex = -1;
		#endregion

		#region Constructors

		public FastAccessStringTable(IEnumerable<int> hashes, IEnumerable<string> values, int amount)
		{
			// The count is the amount given; at least one slot is always allocated, so Insert's
			// doubling never starts from a zero capacity.
			_count = amount;
			if(amount < 1) amount = 1;
			this._hashes = new int[amount];
			this._values = new string[amount];
			XList.Write<int, int[]>(_hashes, hashes, amount);
			XList.Write<string, string[]>(_values, values, amount);
			// Sorting both arrays together keeps each value paired with its key.
			Array.Sort(_hashes, _values);
		}

		/// <summary>
		/// Creates a new Collection.
		/// </summary>
		/// <param name="capacity">The initial capacity of the Collection. Minimum of 1.</param>
		public FastAccessStringTable(int capacity)
		{
			if(capacity < 1) capacity = 1;
			this._hashes = new int[capacity];
			this._values = new string[capacity];
		}

		public FastAccessStringTable()
		{
			this._hashes = new int[10];
			this._values = new string[10];
		}
		#endregion

		#region Locate
		public int GetHashOf(string value)
		{
			Func<string, string, bool> test = EqualityComparer<string>.Default.Equals;
			// Tries the last hit first, then scans the used slots up to _count.
			if(_cachedIndex >= 0 && test(_values[_cachedIndex], value))
				return _hashes[_cachedIndex];
			for(var i = 0; i < _count; i++)
				if(test(_values[i], value))
					return _hashes[i];
			return -1;
		}

		public int GetHashOf(Predicate<string> predicate)
		{
			if(_cachedIndex >= 0 && predicate(_values[_cachedIndex]))
				return _hashes[_cachedIndex];
			for(var i = 0; i < _count; i++)
				if(predicate(_values[i]))
					return _hashes[i];
			return -1;
		}

		/// <summary>
		/// performs an interpolated binary search to find the given key in the table
		/// </summary>
		/// <param name="targetHash">the hash to locate</param>
		/// <returns>
		/// if >= 0, an exact match whose index is the return value is found<br/>
		/// if less than 0, an exact match was not found<br/>
		/// to determine appropriate placement for such cases:<br/>
		/// 1) let `pos` be the return value<br/>
		/// 2) `pos = -pos - 1;` to convert to array index<br/>
		/// 3) `Insert(key, value, pos)` to add the key/value to the array such that the sort order is retained
		/// </returns>
		public int GetIndexOf(int targetHash)
		{
			// Repeat lookups of one key return from the cache without searching.
			if(_cachedHash == targetHash && _cachedIndex >= 0)
				return _cachedIndex;

			// we're reading the cached value's right neighbor, meaning it is most likely a sequential read
			if(_cachedIndex >= 0 && _cachedIndex + 1 < _count && _hashes[_cachedIndex + 1] == targetHash)
			{
				_cachedHash = targetHash;
				return ++_cachedIndex;
			}

			if(_count < 1)
				return -1;

			// these always change
			var head = 0;
			var tail = _count - 1;
			var headv = _hashes[head];
			var tailv = _hashes[tail];
			// but what if the key is just not going to be present
			// and the first member is an immediate eject?
			if(targetHash < headv)
				return -1;


			// otherwise bias ourselves towards checking head/tail first, since those are an immediate check
			if(targetHash == headv)
			{
				_cachedHash = targetHash;
				_cachedIndex = head;
				return head;
			}
			if(targetHash > tailv)
				return -tail - 2;
			if(targetHash == tailv)
			{
				_cachedHash = targetHash;
				_cachedIndex = tail;
				return tail;
			}

			// we didn't get an early match or eject, so we're probably going for a usually logarithmic find
			int position;
			var iterations = (byte)0;
			for(; iterations < 100; iterations++)
			{
				// The first three steps and every even step interpolate; odd steps after that
				// bisect, which bounds the cost on unevenly spread keys.
				if(iterations < 3 || (iterations & 1) == 0)
				{
					// Interpolation between the current bounds. For example, head 0 (10), tail 10
					// (110) and target 60 give 1 + 50*9/100 = 5. tailv - headv is never zero here
					// because the target lies strictly between them.
					position = head + 1 + (targetHash - headv) * (tail - head - 1) / (tailv - headv);
					// if at any point our index is left invalid by the above, start wide
					if(position < 0 || position >= _count)
						position = (tail * 7 + head) >> 3;
				}
				else
					position = (head + tail) >> 1;

				// after having inched a y distance from the target hash, check at the new position if we're now on it
				var valueAt = _hashes[position];
				// the key we're at is lower
				if(valueAt < targetHash)
				{
					head = position;
					headv = valueAt;
				}
				// the key we're at is higher
				else if(valueAt > targetHash)
				{
					tail = position;
					tailv = valueAt;
				}
				// conditional is exact match
				else
				{
					_cachedHash = targetHash;
					_cachedIndex = position;
					return position;
				}

				// Once the bounds are adjacent the key is absent and tail is where it belongs;
				// -tail-1 decodes back to tail.
				if(head + 1 >= tail)
					break;
			}

			// once we've pinned down our approximate position or bailed out into the impossible, conclude
			return -tail - 1;
		}

		/// <summary>
		/// Inserts at index - then writes the value and hash at those indicies.
		/// Makes room and never replaces based on index.
		/// Resizes table if needed.
		/// </summary>
		/// <param name="index">index to insert at and root all values from</param>
		/// <param name="key">the hash of the key</param>
		/// <param name="value">the value to store</param>
		private void Insert(int index, int key, string value)
		{
			var szbefore = Capacity;
			if(_count >= szbefore)
			{
				var newcount = szbefore;
				// Doubles the capacity; the bit term turns a zero capacity into 1 first, so 0
				// becomes 2 and 10 becomes 20.
				newcount = (newcount | (newcount - 1) >> 31 & 1) << 1;
				Array.Resize(ref _hashes, newcount);
				Array.Resize(ref _values, newcount);
			}
			// An index past the end is clamped to _count, which appends.
			if(index > _count)
				index = _count;
			else if(index < _count)
			{
				// Shifts the tail right by one to open the slot; this relies on the resize above
				// leaving room.
				Array.Copy(_hashes, index, _hashes, index + 1, _count - index);
				Array.Copy(_values, index, _values, index + 1, _count - index);
			}

			_hashes[index] = key;
			_values[index] = value;
			_count++;
			_cachedIndex = -1;
			_cachedHash = int.MinValue;
		}

		/// <summary>
		/// Removes the given value at the index and shifts most values backwards.
		/// Does nothing if index is out of bounds.
		/// Resizes table if needed.
		/// </summary>
		/// <param name="index">the exact index of the value to remove</param>
		private void Outsert(int index)
		{
			// index == _count passes this check and still decrements _count.
			if(index > _count || index < 0)
				return;

			// if we're not at the end of the list
			if(index < _count)
			{
				// shift all values backwards
				Array.Copy(_hashes, index + 1, _hashes, index, _count - index - 1);
				Array.Copy(_values, index + 1, _values, index, _count - index - 1);
			}

			_count--;
			var szbefore = Capacity;
			// in case we mass removed
			if(_count < szbefore >> 2)
			{
				var newcount = szbefore;
				newcount >>= 1;
				Array.Resize(ref _hashes, newcount);
				Array.Resize(ref _values, newcount);
			}


			// Indices shift after a removal, so the cached position would point at the wrong
			// entry.
			_cachedIndex = -1;
			_cachedHash = int.MinValue;
		}
		#endregion

		#region Enumeration

		/// <summary>
		/// These are the live backing arrays: slots at or beyond Count are unused, and writes here
		/// bypass the sort order.
		/// </summary>
		public string[] AllValuesUnsafeArray => _values;
		public int[] AllHashesUnsafeArray => _hashes;

		public IEnumerable<string> AllValues
		{
			get
			{
				for(var i = 0; i < _count; i++)
					yield return _values[i];
			}
		}

		public IEnumerable<int> AllHashes
		{
			get
			{
				for(var i = 0; i < _count; i++)
					yield return _hashes[i];
			}
		}

		public IEnumerable<int> GetHashesWhere(Func<int, string, bool> predicate)
		{
			for(var i = 0; i < _count; i++)
				if(predicate(_hashes[i], _values[i]))
					yield return _hashes[i];
		}
		public IEnumerable<string> GetValuesWhere(Func<int, string, bool> predicate)
		{
			for(var i = 0; i < _count; i++)
				if(predicate(_hashes[i], _values[i]))
					yield return _values[i];
		}
		public IEnumerable<int> GetHashesWhere(Func<string, bool> predicate)
		{
			for(var i = 0; i < _count; i++)
				if(predicate(_values[i]))
					yield return _hashes[i];
		}
		public IEnumerable<string> GetValuesWhere(Func<int, bool> predicate)
		{
			for(var i = 0; i < _count; i++)
				if(predicate(_hashes[i]))
					yield return _values[i];
		}

		/// <summary>
		/// Performs an action for each value in the Collection
		/// </summary>
		/// <param name="action">The action to perform</param>
		public void ForEach(Action<int, string> action)
		{
			for(var i = 0; i < _count; i++)
				action(_hashes[i], _values[i]);
		}
		#endregion

		#region HighLow

		/// <summary>
		/// An empty table reports 0 and an empty string, which cannot be told apart from a real 0
		/// key or an empty value.
		/// </summary>
		public int HighestHash => _count > 0 ? _hashes[_count - 1] : 0;
		public int LowestHash => _count > 0 ? _hashes[0] : 0;
		public string HighestValue => _count > 0 ? _values[_count - 1] : string.Empty;
		public string LowestValue => _count > 0 ? _values[0] : string.Empty;

		#endregion

		#region Insert

		public void AddRange(IEnumerable<int> hashes, IEnumerable<string> values, int amount)
		{
			// A non-positive amount is treated as 1, so one item is always read.
			if(amount < 1) amount = 1;
			var szbefore = Capacity;
			if(_count + amount >= szbefore)
			{
				// Ten spare slots are left after a bulk load to absorb later single inserts.
				var newcount = _count + amount + 10;
				Array.Resize(ref _hashes, newcount);
				Array.Resize(ref _values, newcount);
			}
			XList.Write<int, int[]>(_hashes, hashes, _count, amount);
			XList.Write<string, string[]>(_values, values, _count, amount);

			// The whole used range is re-sorted, so loaded keys may arrive in any order. A key
			// that is already present is not merged, and both copies stay.
			Array.Sort(_hashes, _values, 0, _count + amount);
			_count += amount;
			_cachedIndex = -1;
			_cachedHash = int.MinValue;
		}

		/// <summary>
		/// locates the hash (or where it should be) then inserts the value at that position
		/// </summary>
		/// <param name="hash">the hash of the key</param>
		public void Add(int hash, string value)
		{
			var index = GetIndexOf(hash);
			// A negative result encodes the insertion point, so the key is inserted in order; an
			// existing key has its value overwritten.
			if(index < 0)
				Insert(-index - 1, hash, value);
			else
				_values[index] = value;
		}

		public bool ContainsKey(int hash)
		{
			return GetIndexOf(hash) >= 0;
		}

		public bool Remove(int hash)
		{
			var loc = GetIndexOf(hash);
			if(loc >= 0)
				Outsert(loc);
			return loc >= 0;
		}

		public bool TryGetValue(int hash, out string value)
		{
			var indx = GetIndexOf(hash);
			// A missing key yields an empty string rather than null.
			value = indx >= 0 ? _values[indx] : string.Empty;
			return indx >= 0;
		}

		public string this[int hash]
		{
			get
			{
				// The getter repeats GetIndexOf's search inline and returns an empty string when
				// the key is missing.
				if(_cachedHash == hash && _cachedIndex >= 0)
					return _values[_cachedIndex];
				if(_cachedIndex + 1 < _count && _cachedIndex >= 0 && _hashes[_cachedIndex + 1] == hash)
				{
					_cachedHash = hash;
					return _values[++_cachedIndex];
				}

				if(_count < 1)
					return string.Empty;
				var head = 0;
				var tail = _count - 1;
				if(hash < _hashes[head])
					return string.Empty;
				if(hash == _hashes[head])
				{
					_cachedHash = hash;
					_cachedIndex = head;
					return _values[head];
				}
				if(hash > _hashes[tail])
					return string.Empty;
				if(hash == _hashes[tail])
				{
					_cachedHash = hash;
					_cachedIndex = tail;
					return _values[tail];
				}
				int position;
				var iterations = (byte)0;
				for(; iterations < 100; iterations++)
				{
					if(iterations < 3 || (iterations & 1) == 0)
					{
						position = head + 1 + (hash - _hashes[head]) * (tail - head - 1) / (_hashes[tail] - _hashes[head]);
						// if at any point our index is left invalid by the above, start wide
						if(position < 0 || position >= _count)
							position = (tail * 7 + head) >> 3;
					}
					else
						position = (head + tail) >> 1;

					var readPos = _hashes[position];
					if(readPos < hash)
						head = position;
					else if(readPos > hash)
						tail = position;
					else
					{
						_cachedHash = hash;
						_cachedIndex = position;
						return _values[position];
					}

					if(head + 1 == tail)
						return string.Empty;
				}
				return string.Empty;
			}

			set
			{
				// A cache hit skips the search before an overwrite.
				var loc = _cachedHash == hash && _cachedIndex >= 0 ? _cachedIndex : GetIndexOf(hash);
				if(loc >= 0)
					_values[loc] = value;
				else
					Insert(-loc - 1, hash, value);
			}
		}

		public ICollection<int> Keys
		{
			get
			{
				// Copies of the used range, so callers cannot alter the table through them.
				var returnable = new int[_count];
				Array.Copy(_hashes, returnable, _count);
				return returnable;
			}
		}

		public ICollection<string> Values
		{
			get
			{
				var returnable = new string[_count];
				Array.Copy(_values, returnable, _count);
				return returnable;
			}
		}
		#endregion

		#region ICollection Overrides

		public void Add(KeyValuePair<int, string> item)
		{
			Add(item.Key, item.Value);
		}

		public void Clear()
		{
			Array.Clear(_hashes, 0, _count);
			Array.Clear(_values, 0, _count);
			_cachedIndex = -1;
			_cachedHash = int.MinValue;
			_count = 0;
		}

		/// <summary>
		/// WARNING: Modifies object state!
		/// <para>Clears the Collection, passing every value to the dispose action first.</para>
		/// </summary>
		public void Clear(Action<string> dispose)
		{
			// Every value is handed to dispose before the arrays are cleared.
			for(var i = 0; i < _count; i++)
				dispose(_values[i]);
			Array.Clear(_hashes, 0, _count);
			Array.Clear(_values, 0, _count);
			_cachedIndex = -1;
			_cachedHash = int.MinValue;
			_count = 0;
		}

		public bool Contains(KeyValuePair<int, string> item)
		{
			var loc = GetIndexOf(item.Key);
			return loc >= 0 && Object.Equals(_values[loc], item.Value);
		}

		public void CopyTo(KeyValuePair<int, string>[] array, int arrayIndex)
		{
			for(var i = 0; i < _count; i++)
				array[arrayIndex + i] = new KeyValuePair<int, string>(_hashes[i], _values[i]);
		}

		public bool Remove(KeyValuePair<int, string> item)
		{
			return Remove(item.Key);
		}

		public bool IsReadOnly => false;

		public IEnumerator<KeyValuePair<int, string>> GetEnumerator()
		{
			for(var i = 0; i < _count; i++)
				yield return new KeyValuePair<int, string>(_hashes[i], _values[i]);
		}

		/// <summary>
		/// The non-generic enumerator yields values only, not key/value pairs.
		/// </summary>
		IEnumerator IEnumerable.GetEnumerator()
		{
			for(var i = 0; i < _count; i++)
				yield return _values[i];
		}
		#endregion
	}
}
