/*
 * Declares an exception type whose only data is the caller's message, passed to Exception.
 */
using System;


namespace DravaRix
{
	public class InvalidIndexException : Exception
	{
		public InvalidIndexException(string message) : base(message)
		{
		}
	}
}
