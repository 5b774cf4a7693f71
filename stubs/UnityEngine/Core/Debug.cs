// Stand-in for the engine's UnityEngine.Debug: log messages go to the console.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		static readonly object gate = new object();

		static void Write(string level, object message)
		{
			string text = message?.ToString() ?? "Null";
			lock (gate)
			{
				if (level == null)
				{
					Console.Out.WriteLine(text);
				}
				else
				{
					Console.Error.WriteLine(level + ": " + text);
				}
			}
		}

		public static void Log(object message) { Write(null, message); }

		/// <summary>
		/// The context object is ignored here; Unity uses it to tie the message to that object in
		/// the editor.
		/// </summary>
		public static void Log(object message, Object context) { Write(null, message); }

		public static void LogFormat(string format, params object[] args) { Write(null, string.Format(format, args)); }

		public static void LogWarning(object message) { Write("Warning", message); }

		public static void LogWarning(object message, Object context) { Write("Warning", message); }

		public static void LogWarningFormat(string format, params object[] args) { Write("Warning", string.Format(format, args)); }

		public static void LogWarningFormat(Object context, string format, params object[] args) { Write("Warning", string.Format(format, args)); }

		public static void LogError(object message) { Write("Error", message); }

		public static void LogError(object message, Object context) { Write("Error", message); }

		public static void LogErrorFormat(string format, params object[] args) { Write("Error", string.Format(format, args)); }

		public static void LogException(Exception exception) { Write("Exception", exception); }
	}
}
