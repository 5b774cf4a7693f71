using System;
using Starborne.Commons.Managers.Handlers;

namespace Starborne.Commons.Managers
{
    /// <summary>
    /// Static front of the rules and text files: contents come from the one assigned handler, and
    /// listeners hear when the handler has replaced a file. AssignHandler must run before
    /// GetContentOf, or it dereferences a null handler.
    /// </summary>
    public static class JsonFileManager
    {
        private static IJsonFileHandler _handler;

        public static event Action<JsonFileType> OnJsonFileUpdated;

        public static void AssignHandler(IJsonFileHandler handler)
        {
            _handler = handler;
        }

        public static string GetContentOf(JsonFileType type)
        {
            return _handler.GetContentOf(type);
        }

        /// <summary>
        /// Called by the handler once a file's new content is in place.
        /// </summary>
        public static void TriggerJsonFileUpdated(JsonFileType type)
        {
            if (OnJsonFileUpdated != null)
            {
                OnJsonFileUpdated(type);
            }
        }
    }
}
