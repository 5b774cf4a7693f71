/*
 * Converts objects to and from a compressed byte form: BSON written with AObject as the nominal
 * type, gzip-compressed with Ionic.Zlib, and prefixed with the compressed length as a 4-byte Int32
 * in BitConverter's machine byte order.
 */
using System;
using System.Linq;
using System.Text;

using Prosper;
using DravaRix.Sorcery;


namespace Prosper
{
	using MongoDB.Bson;
	using MongoDB.Bson.Serialization;
	using MongoDB.Bson.Serialization.Attributes;
	using System.IO;
	using System.Runtime.CompilerServices;
	using Ionic.Zlib;

	public abstract class AObject
	{
		#region Binary
		

		public static byte[] ToBytes(object inputObject) {
			if (inputObject == null)
				throw new ArgumentException("Can't convert object to bytes; object is null");

			byte[] bytes;
			using (var memoryStream = new MemoryStream()) {
				byte[] gzip;
				using (var gzipStream = new GZipStream(memoryStream, CompressionMode.Compress)) {
					// AObject as the nominal type writes the concrete type's discriminator, which
					// FromBytes reads back.
					using (var bsonStream = new MemoryStream(inputObject.ToBson(typeof(AObject)))) {
						bsonStream.WriteTo(gzipStream);
					}
				}
				// Read after the gzip stream is disposed, so its final block is in the buffer;
				// MemoryStream.ToArray also works on a closed stream. A 100-byte gzip result
				// becomes 104 bytes with the prefix.
				gzip = memoryStream.ToArray();
				bytes = BitConverter.GetBytes(gzip.Length).Concat(gzip).ToArray();
			}
			return bytes;
		}


		public static object FromBytes( byte[] inputBytesWithLengthPadding ) {
			var bytes = inputBytesWithLengthPadding.Skip(4).ToArray();
			var inputGzipLength = BitConverter.ToInt32(inputBytesWithLengthPadding.Take(4).ToArray(), 0);

			byte[] bson;
			using (var resultStream = new MemoryStream()) {
				using (var memoryStream = new MemoryStream(bytes)) {
					using (var gzipStream = new GZipStream(memoryStream, CompressionMode.Decompress)) {
						// The stored length only sizes the read chunk; the loop keeps reading
						// until the stream ends.
						var buffer = new byte[inputGzipLength];

						int read;
						while ((read = gzipStream.Read(buffer, 0, buffer.Length)) != 0) {
							resultStream.Write(buffer, 0, read);
						}
					}
				}
				bson = resultStream.ToArray();
			}

			return MongoDB.Bson.Serialization.BsonSerializer.Deserialize(bson, typeof(AObject));
		}


		#endregion
	}
}
