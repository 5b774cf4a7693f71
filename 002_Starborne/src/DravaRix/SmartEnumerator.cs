using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;


namespace DravaRix
{
	/// <summary>
	/// An enumerator for the SmartList class
	/// </summary>
	public sealed class SmartEnumerator<T> : IEnumerator<T>
	{
		#region Constructors

		public SmartList<T> List;

		#endregion

		#region Inherited Methods, Properties, and Fields

		/// <summary>
		/// No bounds check; this is valid only after MoveNext has returned true.
		/// </summary>
		public T Current => List[Index];

		/// <summary>
		/// shifts the index up to the next occupied slot and returns a bool if we have landed at a valid position;
		/// slots freed before or during the iteration are stepped over
		/// </summary>
		public bool MoveNext()
		{
			while (++Index < List.Capacity)
				if (List.Contains(Index))
					return true;
			return false;
		}

		public void Reset()
		{
			Index = -1;
		}

		object IEnumerator.Current => List[Index];
		/// <summary>
		/// Dispose drops the list reference, and any later Current or MoveNext call will throw.
		/// </summary>
		public void Dispose() { List = null; }

		#endregion

		public int Index = -1;
	}
}
