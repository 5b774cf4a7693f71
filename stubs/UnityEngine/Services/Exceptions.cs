// Stand-in for the engine's exception types (UnityException, MissingReferenceException,
// UnassignedReferenceException, MissingComponentException).
using System;

namespace UnityEngine
{
	public class UnityException : Exception
	{
		public UnityException()
		{
		}

		public UnityException(string message) : base(message)
		{
		}

		public UnityException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}

	public class MissingReferenceException : Exception
	{
		public MissingReferenceException()
		{
		}

		public MissingReferenceException(string message) : base(message)
		{
		}

		public MissingReferenceException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}

	public class UnassignedReferenceException : Exception
	{
		public UnassignedReferenceException()
		{
		}

		public UnassignedReferenceException(string message) : base(message)
		{
		}

		public UnassignedReferenceException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
