/*
 * Runs dispose over the stack through ForEach, then empties it.
 */
using System;
using System.Collections.Generic;

namespace DravaRix
{
	public static class XStack
	{
		public static void Clear<T>(this Stack<T> stack, Action<T> dispose)
		{
			stack.ForEach(dispose);
			stack.Clear();
		}
	}
}
