using System;
using System.Linq;
using System.Reflection;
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
        /// The name of the type's file: the first name JsonFileType declares for the value and
        /// ".json", e.g. "CARDS.json" for Cards. The client's aliases share their value with the
        /// first name, so ToString may give either; this always gives the first.
        /// </summary>
        public static string FileNameOf(JsonFileType type)
        {
            var name = typeof(JsonFileType).GetFields(BindingFlags.Public | BindingFlags.Static)
                .OrderBy(field => field.MetadataToken)
                .First(field => (JsonFileType)field.GetValue(null) == type)
                .Name;
            return name + ".json";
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
