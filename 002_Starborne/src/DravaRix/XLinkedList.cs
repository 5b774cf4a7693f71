/*
 * Extension methods on LinkedList<T> for ordered insertion, positional lookup, predicate searches
 * and removals, and queue and stack use. The traversal helpers read each node's Next before acting
 * on it, so a callback or removal can unlink the current node while the walk goes on. Queue and
 * stack calls share the tail: Enqueue and Push both append, Dequeue takes the head and Pop takes
 * the tail.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace DravaRix
{
	public static class XLinkedList
	{
		public static void AddSorted<T>(this LinkedList<T> list, T value, Func<T, float> test)
		{
			// Test the value
			var test_value = test (value);

			// Find the proper insertion point
			LinkedListNode<T> nodei = null;
			// The new value goes before the first node that scores strictly higher, so equal
			// scores keep arrival order. With scores 1,2,2,3, a new 2 goes before the 3. An empty
			// list, or no higher score, falls through to AddLast.
			for (LinkedListNode<T> node = list.First; node != null; node = node.Next)
			{
				// Test item
				if (test (node.Value) > test_value) {
					nodei = node;
					break;
				}
			}

			// We couldn't find a proper insertion point? Add it to the end
			if (nodei == null) {
                list.AddLast(value);
                return;
			}

			// We had found a proper insertion point (we need to insert before 'nodei')
			list.AddBefore (nodei, value);
		}

		public static LinkedListNode<T> NodeAt<T> (this LinkedList<T> list , int index)
		{
			if(list == null) {
				throw new ArgumentNullException("list must be non-null");
			}

			if(index >= list.Count || index < 0) {
				throw new ArgumentOutOfRangeException("index is out of range: " + list.Count);
			}

			// Starting at -1 lets the pre-increment give the first node index 0; the walk is
			// linear in index.
			int count = -1;
			for(LinkedListNode<T> node = list.First; node != null; node = node.Next) {
				if(++count == index) {
					return node;
				}
			}

			// Should never go past this
			return null;
		}


		public static void ForEachNode<T>(this LinkedList<T> list, Action<LinkedListNode<T>> func)
		{
			LinkedListNode<T> node = list.First;
			LinkedListNode<T> next;
			while (node != null) {
				// Next is read before the callback, so the callback may remove the current node.
				next = node.Next;
				func(node);
				node = next;
			}
		}

		public static void ForEach<T> (this LinkedList<T> list, Action<T> func)
		{
			LinkedListNode<T> node = list.First;
			LinkedListNode<T> next;
			while (node != null) {
				next = node.Next;
				func(node.Value);
				node = next;
			}
		}

		public static int IndexWhere<T>(this LinkedList<T> list, Func<T, bool> func)
		{
			LinkedListNode<T> node = list.First;
			LinkedListNode<T> next;
			int index = 0;
			while (node != null) {
				next = node.Next;
				if(func(node.Value)) {
					return index;
				}
				node = next;
				index++;
			}
			return -1;
		}

		public static int IndexOf<T>(this LinkedList<T> list, T item)
		{
			LinkedListNode<T> node = list.First;
			LinkedListNode<T> next;
			int index = 0;
			while (node != null) {
				next = node.Next;
				// Equals is called on the stored value, so matching follows that value's own
				// Equals.
				if(node.Value.Equals(item)) {
					return index;
				}
				node = next;
				index++;
			}
			return -1;
		}

		public static void Remove<T>(this LinkedList<T> list, Func<T, bool> func)
		{
			LinkedListNode<T> node = list.First;
			LinkedListNode<T> next;
			while (node != null) {
				// Once Remove detaches a node, its Next no longer leads onward, so the successor
				// must be saved first. Every matching node is removed, not just the first.
				next = node.Next;
				if (func (node.Value)) {
                    list.Remove(node);
                }
				node = next;
			}
		}

		public static LinkedList<T> RemoveAndReturn<T> (this LinkedList<T> list, Func<T, bool> func)
		{
            LinkedList<T> removed = new LinkedList<T>();
            LinkedListNode<T> node = list.First;
            LinkedListNode<T> next;
            while (node != null) {
				next = node.Next;
				if (func (node.Value)) {
                    list.Remove(node);
                    // The detached node object itself moves into removed, and the matches keep
                    // their original order.
                    removed.AddLast(node);
                }
				node = next;
			}
            return removed;
		}

		public static T RemoveOne<T>(this LinkedList<T> list, Func<T, bool> func)
		{
			LinkedListNode<T> node = list.First;
			LinkedListNode<T> next;
			while (node != null) {
				next = node.Next;
				if (func (node.Value)) {
					list.Remove (node);
					return node.Value;
				}
				node = next;
			}
			// No match returns default(T), which can't be told apart from a stored default value.
			return default(T);
		}

		public static T RemoveBestMatch<T>(this LinkedList<T> list, Func<T,T,T> compare)
		{
			// Aggregate folds left to right, keeping whatever compare returns, and throws on an
			// empty list. Remove then drops the first element equal to best.
			T best = list.Aggregate (compare);
			list.Remove (best);
			return best;
		}


		// As queue
		public static LinkedListNode<T> Enqueue<T>(this LinkedList<T> list, T value)
		{
			return list.AddLast(value);
		}

        public static void Enqueue<T>(this LinkedList<T> list, LinkedListNode<T> value)
        {
            list.AddLast(value);
        }

        public static T Dequeue<T> (this LinkedList<T> list)
		{
			// An empty list has a null First, so this throws.
			T top = list.First.Value;
			list.RemoveFirst ();
			return top;
		}

		// As stack
		public static T Pop<T> (this LinkedList<T> list)
		{
			// Pop takes from the same tail that Push appends to, which gives last-in first-out
			// order.
			T top = list.Last.Value;
			list.RemoveLast ();
			return top;
		}
		public static LinkedListNode<T> Push<T>(this LinkedList<T> list, T value)
		{
			return list.AddLast(value);
		}
        public static void Push<T>(this LinkedList<T> list, LinkedListNode<T> value)
        {
            list.AddLast(value);
        }
        public static SortedLinkedList<T> GetSorted<T> (this LinkedList<T> list)
		{
			// Each item is added in list order; the source list is left unchanged.
			SortedLinkedList<T> sorted = new SortedLinkedList<T> ();

			foreach (var item in list) {
				sorted.Add (item);
			}

            return sorted;
        }
	}
}
