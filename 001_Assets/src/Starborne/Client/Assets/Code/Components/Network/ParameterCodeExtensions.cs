using System.Collections.Generic;

namespace Starborne.Commons.Networking
{
    /// <summary>
    /// Reads a response's or event's parameters by ParameterCode.
    /// </summary>
    public static class ParameterCodeExtensions
    {
        /// <summary>
        /// The value under the code, or null when the parameters lack it.
        /// </summary>
        public static object Get(this Dictionary<byte, object> parameters, ParameterCode code)
        {
            object value;
            parameters.TryGetValue((byte)code, out value);
            return value;
        }

        /// <summary>
        /// True when the parameters hold a value under the code.
        /// </summary>
        public static bool ContainsKey(this Dictionary<byte, object> parameters, ParameterCode code)
        {
            return parameters.ContainsKey((byte)code);
        }

        /// <summary>
        /// The value under the code as T; throws InvalidCastException when it is missing and T is
        /// a value type, or when it is of another type.
        /// </summary>
        public static T Get<T>(this Dictionary<byte, object> parameters, ParameterCode code)
        {
            return (T)Get(parameters, code);
        }
    }
}
