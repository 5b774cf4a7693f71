using ExitGames.Client.Photon;

namespace Prosper.ClientModel.Handlers
{
    /// <summary>
    /// Holds no state, so instances are interchangeable.
    /// </summary>
    public class TypeRegistrationHandler : ITypeRegistrationHandler
    {
        public TypeRegistrationHandler()
        {
        }

        /// <summary>
        /// Registers a custom type for de/serialization with the Photon DLL.
        /// </summary>
        /// <typeparam name="T">The type to associate with the serialization methods.</typeparam>
        /// <param name="toBytes">A custom method to serialize an instance of the type.</param>
        /// <param name="fromBytes">A custom method to deserialize to an instance of the type.</param>
        /// <param name="typeCode">The DataCode this type is known under (e.g. in events).</param>
        public void RegisterValueType<T>(ToBytesMethod toBytes, FromBytesMethod fromBytes, byte typeCode)
        {
            // Registration is process-wide on PhotonPeer, so each type code should map to a single
            // type; the wrappers adapt the caller's ToBytes/FromBytes delegates to the signatures
            // Photon expects.
            PhotonPeer.RegisterType(typeof(T), typeCode, new SerializeMethod(toBytes), new DeserializeMethod(fromBytes));
        }
    }
}
