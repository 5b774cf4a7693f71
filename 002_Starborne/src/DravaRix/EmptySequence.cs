using System.Collections;
using System.Collections.Generic;
using System.Resources;

namespace DravaRix {
	/// <summary>
	/// Class used for getting typed empty enumerables
	/// (IEnumerable and IEnumerator without any content)
	/// (NOT the same as an empty array)
	/// </summary>
	public static class EmptySequence {
		/// <summary>
		/// Like Enumerable.Empty, but everything stronger-typed
		/// </summary>
		public static IEnumerable<T> Of<T>() {
			// Being an iterator, each call returns a new enumerable whose enumerators end on the
			// first MoveNext.
			yield break;
		}

		/// <summary>
		/// Untyped counterpart of Of for callers that only accept the non-generic IEnumerable.
		/// </summary>
		public static IEnumerable OfObjects() {
			yield break;
		}

		/// <summary>
		/// Retuns a T Enumerator which will never have any values
		/// </summary>
		public static IEnumerator<T> EnumeratorFor<T>() {
			// The one shared instance is handed out, since it keeps no state.
			return Enumerator<T>.Instance;
		}

		public class Enumerator<T> : IEnumerator<T>, IEnumerator {
			/// <summary>
			/// Shared by every caller; this holds only because MoveNext, Reset and Dispose change
			/// nothing.
			/// </summary>
			public static readonly Enumerator<T> Instance = new Enumerator<T>();
			public bool MoveNext() { return false; }
			public void Reset() { }
			/// <summary>
			/// The untyped Current is always null, while the typed one gives default(T).
			/// </summary>
			public object Current { get { return (null); } }
			public void Dispose() { }
			T IEnumerator<T>.Current { get { return (default(T)); } }
		}
	}
}
