using System;
using System.Collections;
using System.Collections.Generic;


namespace DravaRix
{
	/// <summary>
	/// smart list. has the same API as List<T> except it operates on a fixed size array for better performance.
	/// the addition of a few extra public methods and exceptions make the list allow for some extra use cases
	/// too such as safe iteration even when items are removed, be default, removing items during iteration
	/// nulls out the removed slot. It also provides methods that allow you to avoid exceptions for invalid states.
	/// TryGetAt, for example, allows you to avoid out of range exceptions, and Contains(index) allows you to avoid
	/// exceptions by ensuring there is an item occupying a particular slot.
	/// </summary>
	[Serializable]
	public class SmartList<T>
	{
		/// <summary>
		/// Backing storage. A slot holds a live item only when the matching bit in _isSlotOccupied
		/// is set; freed slots are reset to default(T).
		/// </summary>
		T[] _list;

		/// <summary>
		/// keeps track of which indices in _list are populated
		/// </summary>
		BitArray _isSlotOccupied;

		/// <summary>
		/// free indices in the _list
		/// </summary>
		int[] _availableIndices = new int[8];
		/// <summary>
		/// Stack of freed indices below _nextIndex. Add pops from the top, so the most recently
		/// freed slot is reused first.
		/// </summary>
		int _numAvailableIndices;
		/// <summary>
		/// One past the highest index ever handed out. Amount and Capacity are both derived from it
		/// rather than from _list.Length.
		/// </summary>
		int _nextIndex;
		Func<int, int> _resizeFactor;

		/// <summary>
		/// The given array is used as storage directly, so the caller and the list share the same
		/// slots until a resize replaces it.
		/// </summary>
		public SmartList( T[] externalList )
		{
			_list = externalList;
			_isSlotOccupied = new BitArray( externalList.Length );
			_resizeFactor = x => x * 2; // Default resizing strategy is double size.
		}


		public SmartList( T[] externalList, Func<int, int> resizeFactor )
		{
			_list = externalList;
			_isSlotOccupied = new BitArray( externalList.Length );
			_resizeFactor = resizeFactor;
		}


		public SmartList()
		{
			_list = new T[8];
			_isSlotOccupied = new BitArray( 8 );
			_resizeFactor = x => x * 2; // Default resizing strategy is double size.
		}


		public SmartList( int capacity )
		{
			_list = new T[capacity];
			_isSlotOccupied = new BitArray( capacity );
			_resizeFactor = x => x * 2; // Default resizing strategy is double size.
		}


		public SmartList( int capacity, Func<int, int> resizeFactor )
		{
			_list = new T[capacity];
			_isSlotOccupied = new BitArray( capacity );
			_resizeFactor = resizeFactor;
		}

		#region API - mirrors List<T>

		/// <summary>
		/// Live item count. For example, after 5 adds and 2 removals in the middle, this is 5 - 2 =
		/// 3.
		/// </summary>
		public int Amount { get { return _nextIndex - _numAvailableIndices; } }


		/// <summary>
		/// Returns the size of the array.
		/// </summary>
		public int Capacity { get { return _nextIndex; } }


		/// <summary>
		/// Returns the slot index, which stays the item's handle until removal. Freed slots are
		/// reused before the array grows.
		/// </summary>
		public int Add( T item )
		{
			int index;
			if( _numAvailableIndices > 0 )
				index = _availableIndices[--_numAvailableIndices];
			else
				index = _nextIndex++;

			// Growth happens only by one slot at a time here, so a single resize call always
			// covers the new index.
			if( index >= _list.Length )
			{
				var newSize = _list.Length == 0 ? index + 1 : _resizeFactor( _list.Length );

				// Without this check a resize function that returns a size no larger than its
				// input would let the write below go out of bounds.
				if( newSize <= _list.Length )
					throw new ArgumentOutOfRangeException( "resizeFactor function must return an integer that is larger than it's input integer" );

				IncreaseSize( newSize );
			}

			_list[index] = item;
			_isSlotOccupied[index] = true;

			return index;
		}


		public bool Contains( T item )
		{
			// Scans only occupied slots below _nextIndex, so freed slots never match.
			return IndexOfOccupied( item ) >= 0;
		}


		/// <summary>
		/// added when I was unsure whether to set a fixed array index via the indexer.
		/// prevents exceptions being thrown if a value was not in the index to be accessed.
		/// </summary>
		public bool Contains( int index )
		{
			// all negatives are invalid
			if( index < 0 )
				return false;

			// our next index is always the next index that we will grow into so if index is > than we don't contain it
			if( index >= _nextIndex )
				return false;

			return _isSlotOccupied[index];
		}


		public void Clear()
		{
			// clears _list, _availableIndices and _isSlotOccupied
			Array.Clear( _list, 0, _list.Length );
			_isSlotOccupied.SetAll( false );
			_numAvailableIndices = 0;
			_nextIndex = 0;
		}


		public void Remove( T item )
		{
			// Same scan as Contains. The first match is removed, and the array is searched twice.
			if( IndexOfOccupied( item ) < 0 )
				throw new ArgumentException( item + " is not in the list but you're trying to remove it" );

			RemoveAt( IndexOfOccupied( item ) );
		}


		public void RemoveAt( int index )
		{
			if( index < 0 )
				throw new IndexOutOfRangeException( "index must be 0 or greater but it was " + index );

			if( index >= _nextIndex )
				throw new IndexOutOfRangeException( "index " + index + " is out of bounds" );

			if( !_isSlotOccupied[index] )
				throw new InvalidIndexException( "there is no " + typeof( T ) + " to be removed from the list at index " + index );

			// clear the item and bit to signify that there is no item in that location
			_list[index] = default( T );
			_isSlotOccupied[index] = false;

			// if we are removing the last element in the array then just decrement the number of elements in _list and don't push an index onto the stack
			if( index == _nextIndex - 1 )
			{
				// Removing the top slot shrinks _nextIndex instead of pushing the index. Earlier
				// freed slots just below the top stay on the stack.
				_nextIndex--;
				return;
			}

			// resize the stack, if needed
			if( _numAvailableIndices >= _availableIndices.Length )
				Array.Resize( ref _availableIndices, _numAvailableIndices << 1 );

			// push the index onto the stack of unused indices
			_availableIndices[_numAvailableIndices++] = index;
		}


		/// <summary>
		/// added to allow iteration in gameplaying applications where different systems may remove an
		/// item mid-iteration.
		/// returns null if it failed, otherwise returns the item
		/// </summary>
		public T TryGetAt( int index )
		{
			// all negatives are invalid
			if( index < 0 )
				return default( T );

			// the next index that we will grow into is the largest index available
			if( index >= _nextIndex )
				return default( T );

			if( _isSlotOccupied[index] )
				return _list[index];

			// default return is null
			return default( T );
		}


		/// <summary>
		/// same as above but using an out param!
		/// </summary>
		public bool TryGetAt( int index, out T value )
		{
			// Set before any early return so that value always holds default(T) on failure.
			value = default( T );

			// all negatives are invalid
			if( index < 0 )
				return false;

			// the next index that we will grow into is the largest index available
			if( index >= _nextIndex )
				return false;

			// if the bit wasn't set then there is no item at the index
			if( !_isSlotOccupied[index] )
				return false;

			value = _list[index];
			return true;
		}


		public T this[int index]
		{
			get
			{
				if( index < 0 )
					throw new IndexOutOfRangeException( "index must be 0 or greater" );
				if( index >= _nextIndex )
					throw new IndexOutOfRangeException( "index " + index + " is out of bounds" );

				// ok, we are in range. If we are not null, return the item at that index!
				if( _isSlotOccupied[index] )
					return _list[index];

				// throw an exception since while in range there was no item at that index
				throw new InvalidIndexException( "there is no " + typeof( T ) + " in the list at index " + index );
			}

			set
			{
				if( index < 0 )
					throw new IndexOutOfRangeException( "index must be 0 or greater" );

				// Grows to index + 4, not by the resize function, so a far index allocates only
				// just past itself.
				if( index >= _list.Length )
					IncreaseSize( index + 4 );

				// if our next index is less than the one being set we need to handle some things. _nextIndex is the upper bound
				// so we need to add all our in-betweeners to the _availableIndices
				if( _nextIndex < index )
				{
					// resize our _availableIndices if needed
					if( _numAvailableIndices + ( index - _nextIndex ) >= _availableIndices.Length )
						Array.Resize( ref _availableIndices, 4 + _numAvailableIndices + ( index - _nextIndex ) );

					// populate our available indices
					while( _nextIndex < index )
						_availableIndices[_numAvailableIndices++] = _nextIndex++;

					_nextIndex++;
				}

				// there is one more special case we need to take care of, when _nextIndex == index. the call to _nextIndex++ will handle
				// that one perfectly :)
				else if( _nextIndex == index )
				{
					_nextIndex++;
				}
				else if( !_isSlotOccupied[index] )
				{
					// this index is already in our stack of indices in _availableIndices. we need to search for it and remove it
					for( var i = 0; i < _numAvailableIndices; i++ )
					{
						if( _availableIndices[i] == index )
						{
							// found it. now just swap with the last item if its not first already and decrement our stack size
							_availableIndices[i] = _availableIndices[--_numAvailableIndices];
							break;
						}
					}
				}

				_list[index] = value;
				_isSlotOccupied[index] = true;
			}
		}

		#endregion


		#region helpers

		int IndexOfOccupied( T item )
		{
			var comparer = EqualityComparer<T>.Default;
			for( var i = 0; i < _nextIndex; i++ )
				if( _isSlotOccupied[i] && comparer.Equals( _list[i], item ) )
					return i;
			return -1;
		}

		/// <summary>
		/// BitArray cannot be resized directly, so its bits are copied into an int buffer that has
		/// room for newSize bits. The buffer uses ((newSize-1)&gt;&gt;3)+1 ints, which is more than
		/// enough, and the new bits come out unset.
		/// </summary>
		void IncreaseSize( int newSize )
		{
			// increase size of _list
			Array.Resize( ref _list, newSize );

			// pad our _isSlotOccupied so the length is the same as our new capacity
			var newArray = new int[( ( newSize - 1 ) >> 3 ) + 1];
			_isSlotOccupied.CopyTo( newArray, 0 );
			_isSlotOccupied = new BitArray( newArray );
		}

		#endregion


		/// <summary>
		/// provides direct access to the underlying array. It's the users responsibility to ensure that they honor size.
		/// </summary>
		public T[] RawArray { get { return _list; } }


		/// <summary>
		/// Enumerates through this list instead of a snapshot, so items can be removed during
		/// iteration.
		/// </summary>
		public SmartEnumerator<T> GetEnumerator()
		{
			return new SmartEnumerator<T>() { List = this };
		}
	}
}
