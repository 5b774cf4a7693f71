// Stand-in for the engine's UnityEngine.Assertions: AssertionException and the Assert checks.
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

	public static class Assert
	{
		public static void IsTrue(bool condition)
		{
			IsTrue(condition, null);
		}

		public static void IsTrue(bool condition, string message)
		{
			if (!condition)
			{
				throw new AssertionException("Value was False", message);
			}
		}

		public static void IsFalse(bool condition, string message = null)
		{
			if (condition)
			{
				throw new AssertionException("Value was True", message);
			}
		}

		public static void IsNotNull(object value, string message = null)
		{
			if (value == null || (value is Object o && !o))
			{
				throw new AssertionException("Value was Null", message);
			}
		}

		public static void IsNull(object value, string message = null)
		{
			if (value != null && !(value is Object o && !o))
			{
				throw new AssertionException("Value was not Null", message);
			}
		}

		public static void AreEqual<T>(T expected, T actual, string message = null)
		{
			if (!Equals(expected, actual))
			{
				throw new AssertionException("Values are not equal. Expected: " + expected + " == " + actual, message);
			}
		}

		public static void AreNotEqual<T>(T expected, T actual, string message = null)
		{
			if (Equals(expected, actual))
			{
				throw new AssertionException("Values are equal. Expected: " + expected + " != " + actual, message);
			}
		}
	}
}
