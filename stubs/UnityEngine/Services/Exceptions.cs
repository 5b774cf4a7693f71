// Stand-in for the engine's exception types (UnityException, MissingReferenceException,
// UnassignedReferenceException).
using System;

namespace UnityEngine
{
	/// <summary>
	/// Only the message constructor exists in this stub, unlike Unity's UnityException, which also
	/// has parameterless and inner-exception constructors.
	/// </summary>
	public class UnityException : Exception
	{
		public UnityException(string message) : base(message)
		{
		}
	}

	public class MissingReferenceException : Exception
	{
		public MissingReferenceException(string message) : base(message)
		{
		}
	}

	public class UnassignedReferenceException : Exception
	{
		public UnassignedReferenceException(string message) : base(message)
		{
		}
	}
}
