/*
 * Writes into a byte array at offset i, which is passed by ref so the method can hand back a moved
 * offset. ByteCount reports a number of bytes.
 */
namespace Prosper
{
	public interface IByteWriter
	{
		void Write(byte[] bytes, ref int i);
		int ByteCount{get;}
	}
}
