using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using DravaRix;

namespace Prosper {
	/// <summary>
	/// Ring buffer of BufferSize frames keyed by tick; items due BufferSize or more ticks ahead
	/// wait in _future until a periodic refill moves them into the ring.
	/// </summary>
	public class TimeLine<T> : ICollection<T> {
		List<T>[] _buffer;
		List<T> _future; //< The to-be-filled buffer
		List<T> _refill;

		public readonly Func<T, int> GetIndex;
		public readonly Func<int> GetCurrentIndex; //< Current time index
		public readonly int BufferSize;

		int _currentIndex;
		int _count;

		int _refillInterval;

		public int CurrentIndex {
			get { return _currentIndex; }
		}

		public TimeLine(int bufferSize, Func<T, int> getIndex, Func<int> getCurrentIndex) {
			BufferSize = bufferSize;
			// Largest power of two below BufferSize, minus one, used as a mask: for BufferSize
			// 100 this is 64 - 1 = 63, so a refill runs every 64 ticks, before any _future item
			// can come within range and be skipped.
			_refillInterval = (1 << (int) Math.Log(BufferSize - 1, 2)) - 1;
			_buffer = new List<T>[BufferSize];
			_future = new List<T>();
			_refill = new List<T>();

			GetIndex = getIndex;
			GetCurrentIndex = getCurrentIndex;

			_count = _currentIndex = 0;

			for (int i = 0; i < BufferSize; ++i)
				_buffer[i] = new List<T>();
		}

		/// Set an initial buffer index
		public void InitCurrentIndex(int index) { _currentIndex = index; }

		/// Generates a list of list frames up to last known time index
		public IEnumerable<IEnumerable<T>> Next() {
			var now = GetCurrentIndex();
			// Time may only move forward; a smaller value from GetCurrentIndex would leave frames
			// that were already yielded and cleared.
			if (_currentIndex > now)
				throw new IndexOutOfRangeException(XString.Format("GetCurrentIndex() returned {0} which is less than its previously returned value {1} which is not allowed.", now, _currentIndex));

			while (_currentIndex < now) {
				// Refill comes before the increment, so items that now fit are placed before their
				// frame is read.
				if ((_currentIndex & _refillInterval) == 0) {
					RefillBuffer();
				}
				++_currentIndex;

				var index = _currentIndex%BufferSize;
				// Adds BufferSize only when index is negative (the shift gives -1, all bits set),
				// e.g. -3 % 8 = -3 becomes 5.
				index += BufferSize & (index >> 31); //< Avoids negative indices

				// Each frame is yielded before it is cleared, so a caller must finish with it
				// before pulling the next frame.
				var currentFrame = _buffer[index];
				if (currentFrame.Count > 0) {
					yield return currentFrame;

					// Remove stuff
					_count -= currentFrame.Count;
					// Clearing lets the slot be reused for the tick BufferSize ahead.
					currentFrame.Clear();
				}
			}
		}

		// Moves the items kept for the future back into the buffer where they fit
		void RefillBuffer() {
			// Swap
			var temp = _future;
			// Swapping lets Add fill the new _future with items that still don't fit while the old
			// list is being drained.
			_future = _refill;
			_refill = temp;

			// Add counts each item again, so they are subtracted first to keep _count unchanged.
			_count -= _refill.Count;

			// Refill buffer
			_refill.ForEach(Add);
			_refill.Clear();
		}

		public void Add(T item) {
			var frame = GetIndex(item);

			var start = frame - _currentIndex;
			// Items at or before the current tick are refused, since their frame has passed or is
			// being yielded.
			if (start <= 0)
				throw new InvalidOperationException(XString.Format("Cannot add {0} to timeline. Its index ({1}) must be greater than current index ({2})", item, frame, _currentIndex));

			if (start < BufferSize) {
				// The modulo here has no negative-index handling, unlike the one in Next.
				_buffer[frame%BufferSize].Add(item);
			}
			else {
				_future.Add(item);
			}
			++_count;
		}

		public void Clear() {
			// Clear future buffers
			for (int i = 0; i < BufferSize; i++) {
				_buffer[i].Clear();
			}

			_future.Clear();

			_count = 0;
		}

		public bool Contains(T item) {
			var index = GetIndex(item);
			var start = index - _currentIndex;
			// Lookups use the same rule as Add: only ticks after the current one can hold items.
			if (start <= 0) return false; //< It can't be somewhere in the past

			return start < BufferSize ? _buffer[index % BufferSize].Contains(item) : _future.Contains(item);
		}

		public IEnumerable<T> this[int index] {
			get {
				var start = index - _currentIndex;
				if (start <= 0) yield break; //< Again, it can't be somewhere in the past

				if (start < BufferSize) {
					foreach (var task in _buffer[index % BufferSize])
						yield return task;
				}
				else {
					// _future is not grouped by tick, so it is scanned and filtered by index.
					foreach (var task in _future) {
						if (GetIndex(task) != index)
							continue;
						yield return task;
					}
				}
			}
		}

		public T Find(int index, Predicate<T> predicate) {
			var start = index - _currentIndex;
			if (start <= 0) return default(T); //< Again, it can't be somewhere in the past

			if (start < BufferSize) {
				foreach (var task in _buffer[index%BufferSize])
					if (predicate(task))
						return task;
			}
			else {
				foreach (var task in _future) {
					if (GetIndex(task) != index)
						continue;

					if (predicate(task))
						return task;
				}
			}

			return default(T);
		}

		public void CopyTo(T[] array, int arrayIndex) {
			// Copies the ring starting at the current slot, then _future; the array needs room for
			// Count items from arrayIndex.
			var startIndex = _currentIndex%BufferSize;

			for (int i = startIndex; i < BufferSize; ++i)
				foreach (var item in _buffer[i])
					array[arrayIndex++] = item;
			for (int i = 0; i < startIndex; ++i)
				foreach (var item in _buffer[i])
					array[arrayIndex++] = item;

			foreach (var item in _future)
				array[arrayIndex++] = item;
		}


		public int Count {
			get { return _count; }
		}

		public bool IsReadOnly {
			get { return false; }
		}

		public bool Remove(T item) {
			var index = GetIndex(item);
			var start = index - _currentIndex;

			if (start <= 0)
				return false;

			if (start < BufferSize) {
				if (!_buffer[index%BufferSize].Remove(item))
					return false;
			}
			else if (!_future.Remove(item))
				return false;

			--_count;
			return true;
		}

		public IEnumerator<T> GetEnumerator() {
			// Yields items by ring slot, then _future, which is not necessarily tick order.
			return _buffer.Where(list => list.Count > 0).SelectMany(list => list).Concat(_future).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return _buffer.Where(list => list.Count > 0).SelectMany(list => list).Concat(_future).GetEnumerator();
		}
	}
}
