/*
 * Lists four compression choices; Deflate comes first, so it is the default value zero.
 */
using Ionic.Zlib;

namespace DravaRix
{
	public enum CompressionType { Deflate, GZip, ZLib, BZip2 }
}
