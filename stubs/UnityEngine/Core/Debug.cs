// Stand-in for the engine's UnityEngine.Debug: log messages go to the console; drawing calls draw nothing.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		static readonly object gate = new object();

		public static bool isDebugBuild
		{
			get { return true; }
		}

		public static ILogger unityLogger { get; } = new Logger();

		static void Write(LogType type, object message)
		{
			string text = message?.ToString() ?? "Null";
			lock (gate)
			{
				if (type == LogType.Log)
				{
					Console.Out.WriteLine(text);
				}
				else
				{
					Console.Error.WriteLine(type + ": " + text);
				}
			}
			Application.RaiseLog(text, type == LogType.Exception ? text : string.Empty, type);
		}

		public static void Log(object message) { Write(LogType.Log, message); }

		public static void Log(object message, Object context) { Write(LogType.Log, message); }

		public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }

		public static void LogFormat(Object context, string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }

		public static void LogWarning(object message) { Write(LogType.Warning, message); }

		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }

		public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }

		public static void LogWarningFormat(Object context, string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }

		public static void LogError(object message) { Write(LogType.Error, message); }

		public static void LogError(object message, Object context) { Write(LogType.Error, message); }

		public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }

		public static void LogErrorFormat(Object context, string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }

		public static void LogException(Exception exception) { Write(LogType.Exception, exception); }

		public static void LogException(Exception exception, Object context) { Write(LogType.Exception, exception); }

		public static void LogAssertion(object message) { Write(LogType.Assert, message); }

		public static void Assert(bool condition)
		{
			if (!condition)
			{
				Write(LogType.Assert, "Assertion failed");
			}
		}

		public static void Assert(bool condition, object message)
		{
			if (!condition)
			{
				Write(LogType.Assert, message);
			}
		}

		public static void Assert(bool condition, string message)
		{
			if (!condition)
			{
				Write(LogType.Assert, message);
			}
		}

		public static void DrawLine(Vector3 start, Vector3 end) { }

		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }

		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }

		public static void DrawRay(Vector3 start, Vector3 dir) { }

		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }

		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }

		public static void Break() { }

		sealed class Logger : ILogger
		{
			public bool logEnabled { get; set; } = true;

			public LogType filterLogType { get; set; } = LogType.Log;

			public void Log(object message)
			{
				Write(LogType.Log, message);
			}

			public void Log(LogType logType, object message)
			{
				Write(logType, message);
			}
		}
	}

	public interface ILogger
	{
		bool logEnabled { get; set; }

		LogType filterLogType { get; set; }

		void Log(object message);

		void Log(LogType logType, object message);
	}

	public enum LogType
	{
		Error,
		Assert,
		Warning,
		Log,
		Exception
	}
}
