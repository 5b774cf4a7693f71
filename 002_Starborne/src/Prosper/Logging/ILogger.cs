/*
 * Routes static logging calls to one IDebugLogger held in a static field, so code can log without
 * passing a logger around. RegisterLogger must run first, because until then every method
 * dereferences a null field and throws NullReferenceException. A later registration replaces the
 * earlier logger for all subsequent calls.
 */
using Prosper.Logging;

namespace Prosper {
    public static class DebugLogger {

        private static IDebugLogger _logger;

        public static void RegisterLogger(IDebugLogger DebugLogger) {
            _logger = DebugLogger;
        }

        public static void Log(string message) {
            _logger.Log(message);
        }

        public static void Log(string message, object context) {
            _logger.Log(message, context);
        }

        public static void LogError(string message) {
            _logger.LogError(message);
        }

        public static void LogError(string message, object context) {
            _logger.LogError(message, context);
        }

        public static void LogException(System.Exception exception) {
            _logger.LogException(exception);
        }

        public static void LogException(System.Exception exception, object context) {
            _logger.LogException(exception, context);
        }

        /// <summary>
        /// Takes an object message rather than a string and passes it to the logger unchanged.
        /// </summary>
        public static void LogWarning(object message) {
            _logger.LogWarning(message);
        }

        public static void LogWarning(object message, object context) {
            _logger.LogWarning(message, context);
        }

        public static void LogFormat(string format, params object[] args) {
            _logger.LogFormat(format, args);
        }

        public static void LogErrorFormat(string format, params object[] args) {
            _logger.LogErrorFormat(format, args);
        }

        public static void LogWarningFormat(string format, params object[] args) {
            _logger.LogWarningFormat(format, args);
        }
    }
}
