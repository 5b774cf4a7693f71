/*
 * A logging contract with message, error, exception, warning and format variants, each of which
 * can be tagged with a context object. Warnings take any object rather than a string, and only
 * LogWarningFormat lacks a context overload.
 */
using System;

namespace Prosper.Logging
{
	public interface IDebugLogger
	{
		void Log(string message);
		void Log(string message, object context);

		void LogError(string message);
		void LogError(string message, object context);

		void LogException(Exception exception);
		void LogException(Exception exception, object context);

		void LogWarning(object message);
		void LogWarning(object message, object context);

		void LogFormat(string format, params object[] args);
		void LogFormat(object context, string format, params object[] args);

		void LogErrorFormat(string format, params object[] args);
		void LogErrorFormat(object context, string format, params object[] args);

		void LogWarningFormat(string format, params object[] args);
	}
}
