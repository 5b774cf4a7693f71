using System;
using System.Collections.Generic;



namespace DravaRix
{
	/// <summary>
	/// Sorted linked list that ensures that no methods are invoked that would break its order guarantee
	/// </summary>
	public class SortedLinkedList<T> : LinkedList<T>
	{
		#region universally prohibited methods

		/// <summary>
		/// Each positional insert of the base LinkedList is hidden with new and always throws. A
		/// call made through a LinkedList&lt;T&gt; reference still reaches the base method, because
		/// these methods hide it rather than override it.
		/// </summary>
		public new LinkedListNode<T> AddLast( T item )
		{
			throw new InvalidOperationException( "AddLast() can not be used. Please use Add() instead" );
		}


		public new void AddLast( LinkedListNode<T> item )
		{
			throw new InvalidOperationException( "AddLast() can not be used. Please use Add() instead" );
		}


		public new LinkedListNode<T> AddFirst( T item )
		{
			throw new InvalidOperationException( "AddFirst() can not be used. Please use Add() instead" );
		}


		public new void AddFirst( LinkedListNode<T> item )
		{
			throw new InvalidOperationException( "AddFirst() can not be used. Please use Add() instead" );
		}


		public new LinkedListNode<T> AddAfter( LinkedListNode<T> node, T value )
		{
			throw new InvalidOperationException( "AddAfter() can not be used. Please use Add() instead" );
		}


		public new void AddAfter( LinkedListNode<T> node, LinkedListNode<T> newNode )
		{
			throw new InvalidOperationException( "AddAfter() can not be used. Please use Add() instead" );
		}


		public new LinkedListNode<T> AddBefore( LinkedListNode<T> node, T value )
		{
			throw new InvalidOperationException( "AddBefore() can not be used. Please use Add() instead" );
		}


		public new void AddBefore( LinkedListNode<T> node, LinkedListNode<T> newNode )
		{
			throw new InvalidOperationException( "AddBefore() can not be used. Please use Add() instead" );
		}

		#endregion

		/// <summary>
		/// Inserts the item before the first element that sorts after it (by Comparer&lt;T&gt;.Default),
		/// so equal items keep the order they were added in.
		/// </summary>
		public LinkedListNode<T> Add( T item )
		{
			var comparer = Comparer<T>.Default;
			for( var node = First; node != null; node = node.Next )
			{
				if( comparer.Compare( node.Value, item ) > 0 )
					return base.AddBefore( node, item );
			}
			return base.AddLast( item );
		}
	}
}
