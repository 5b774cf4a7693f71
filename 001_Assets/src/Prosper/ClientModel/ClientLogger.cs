/*
 * Implements IDebugLogger by forwarding each call to UnityEngine.Debug, so log, warning, error and
 * exception messages land in the Unity console. Overloads that take a context object either fold
 * it into the text or pass on only the message or format.
 */
using Prosper;
using Prosper.Logging;
using UnityEngine;
using Console = System.Console;
using Debug = UnityEngine.Debug;

namespace Prosper.ClientModel
{
    public class ClientLogger : IDebugLogger
    {
        public ClientLogger() { }

        #region Log

        #region Standard

        public void Log(string message)
        {
            Debug.Log(message);
        }

        public void LogErrorFormat(string format, params object[] args)
        {
            Debug.LogErrorFormat(format, args);
        }

        /// <summary>
        /// Only format and args reach Unity here, so the context does not appear in the output.
        /// </summary>
        public void LogErrorFormat(object context, string format, params object[] args)
        {
            Debug.LogErrorFormat(format, args);
        }

        public void LogFormat(string format, params object[] args)
        {
            Debug.LogFormat(format, args);
        }

        public void LogFormat(object context, string format, params object[] args)
        {
            Debug.LogFormat(format, args);
        }

        public void LogWarningFormat(string format, params object[] args)
        {
            Debug.LogWarningFormat(format, args);
        }

        #endregion
         
        #region Extended

        public void Log(System.Action task, string message)
        {
        }

        /// <summary>
        /// Joins message and context as "message:context". For example, ("Loaded", 5) logs
        /// "Loaded:5", and a null context gives "Loaded:" because string.Format renders null as
        /// empty.
        /// </summary>
        public void Log(string message, object context) {Debug.LogFormat("{0}:{1}", message, context);}

        #endregion

        #endregion

        #region LogError

        public void LogError(string message)
        {
            Debug.LogError(message);
        }

        /// <summary>
        /// Uses the same "message:context" layout as Log(string, object), written at error level.
        /// </summary>
        public void LogError(string message, object context) {Debug.LogErrorFormat("{0}:{1}", message, context);}

        #endregion

        #region LogException

        public void LogException(System.Exception exception)
        {
            Debug.LogException(exception);
        }

        public void LogException(System.Exception exception, object context) {
            // Unity receives the exception alone; the context argument is not passed on.
            Debug.LogException(exception);
        }

        #endregion

        #region LogWarning

        public void LogWarning(object message)
        {
            Debug.LogWarning(message);
        }

        /// <summary>
        /// The context is dropped, and the message object goes to Debug.LogWarning, which writes
        /// its ToString text.
        /// </summary>
        public void LogWarning(object message, object context) {Debug.LogWarning(message);}

        #endregion

        #region TIMER
        public int LogStartTimer()
        {
            return 0;
        }

        public int LogStartTimer(string message) {
            Debug.Log(message);
            return 0;
        }

        public void LogEndTimer(int id)
        {
        }

        public void LogEndTimer(int id, string message) {
        }


        #endregion
    }
}
