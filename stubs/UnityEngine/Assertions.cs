// Stand-in for the engine's UnityEngine.Assertions.AssertionException.
using System;

namespace UnityEngine.Assertions
{
	public class AssertionException : Exception
	{
		readonly string userMessage;

		public AssertionException(string message, string userMessage) : base(message)
		{
			this.userMessage = userMessage;
		}

		public override string Message
		{
			get { return userMessage != null ? base.Message + "\n" + userMessage : base.Message; }
		}
	}
}
