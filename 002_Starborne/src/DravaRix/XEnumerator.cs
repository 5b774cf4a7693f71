/*
 * Advances an enumerator and returns its item, or default once exhausted.
 */
using System.Collections.Generic;

namespace DravaRix {
	public static class XEnumerator {
		public static T Next<T>(this IEnumerator<T> enumerator) {
			if (enumerator.MoveNext()) { return enumerator.Current; }
			return default(T);
		}
	}
}
