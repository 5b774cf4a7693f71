/*
 * Registers a value type T, together with its to-bytes and from-bytes converters, under a one-byte
 * type code.
 */
namespace Prosper
{
	public interface ITypeRegistrationHandler
	{
        void RegisterValueType<T>(ToBytesMethod toBytes, FromBytesMethod fromBytes, byte typeCode);
	}
}
