/*
 * Binary min-heap kept in a list: Insert sifts the new item up, ExtractMin moves the last item to
 * the root and sifts it down with MinHeapify, and Peek reads the root.
 */
using System;

namespace Starborne.Shared.DravaRix.Utility.MinHeap
{
    using System.Collections.Generic;

    public class MinHeap<T>
        where T: IComparable
    {
        /// <summary>
        /// Yields items in array order, not in sorted order.
        /// </summary>
        public IEnumerable<T> Data { get { return _data; } }
        private readonly List<T> _data = new List<T>(); 
        public void Insert(T o)
        {
            _data.Add(o);
     
            for (int i = _data.Count - 1; i > 0; )
            {
                // Parent index: for i = 4, j = 5/2 - 1 = 1.
                int j = (i + 1)/2 - 1;

                // Stops once the parent is less than or equal to the child, so equal keys are
                // never swapped.
                if ((_data[j].CompareTo(_data[i]) < 0) || (_data[j].CompareTo(_data[i]) == 0)) break;

                T temp = _data[i];
                _data[i] = _data[j];
                _data[j] = temp;
                i = j;
            }
        }

        public T ExtractMin()
        {
            if(_data.Count < 0) throw new ArgumentOutOfRangeException();

            // On an empty heap this read throws from the List indexer.
            T minElement =_data[0];
            _data[0] = _data[_data.Count - 1];
            _data.RemoveAt(_data.Count - 1);
            MinHeapify(0);

            return minElement;
        }

        public T Peek()
        {
            return _data[0];
        }

        public int Count { get { return _data.Count; } }

        private void MinHeapify(int i)
        {
            int smallest;
            // The children of i are 2i+1 and 2i+2; for i = 0 they are indices 1 and 2.
            int left = 2 * (i + 1) - 1;
            int right = 2 * (i + 1) - 1 + 1;

            if (left < _data.Count && _data[left].CompareTo(_data[i]) < 0)
            {
                smallest = left;
            }
            else
            {
                smallest = i;
            }
            if (right < _data.Count && _data[right].CompareTo(_data[smallest]) < 0)
            {
                smallest = right;
            }

            // Recurses into the swapped child until the item is no larger than its children or has
            // none.
            if (smallest != i)
            {
                T temp = _data[i];
                _data[i] = _data[smallest];
                _data[smallest] = temp;
                MinHeapify(smallest);
            }
        }
    }
}
