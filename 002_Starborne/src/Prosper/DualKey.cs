/*
 * Holds an unordered pair of ints as a key: the constructor stores the smaller value in A and the
 * larger in B, so equality and hashing ignore argument order, and the pair converts to and from an
 * 8-byte form.
 */
using System;
using MongoDB.Bson.Serialization.Attributes;

namespace Prosper {

	[Serializable]
	[BsonSerializer( typeof( DualKeySerializer ) )]
	public struct DualKey : IEquatable<DualKey>, IByteWriter {

		public int A { get { return _a; } }
		public int B { get { return _b; } }

		private int _a;
		private int _b;

		/// <summary>
		/// Sorting here makes DualKey(5, 2) and DualKey(2, 5) both store A=2 and B=5.
		/// </summary>
		public DualKey( int a, int b ) {
			_a = Math.Min( a, b );
			_b = Math.Max( a, b );
		}
		/// <summary>
		/// Reads two ints in the order Write stores them and passes them through the sorting
		/// constructor.
		/// </summary>
		public DualKey( byte[] bytes, ref int i )
			: this( DravaRix.XByteArray.ReadInt( bytes, ref i ), DravaRix.XByteArray.ReadInt( bytes, ref i ) ) { }

		public static bool operator ==( DualKey lhs, DualKey rhs ) {
			return (lhs._a == rhs._a && lhs._b == rhs._b) || (lhs._a == rhs._b && lhs._b == rhs._a);
		}
		public static bool operator !=( DualKey lhs, DualKey rhs ) { return !(lhs == rhs); }
		public override bool Equals( object obj ) {
			if( ReferenceEquals( null, obj ) || (GetType() != obj.GetType()) ) { return false; }

			var other = (DualKey)obj;
			return (other._a == _a && other._b == _b) || (other._a == _b && other._b == _a);
		}
		/// <summary>
		/// Addition ignores order, which matches equality: (2,5) and (5,2) both hash to 7.
		/// </summary>
		public override int GetHashCode() { return _a.GetHashCode() + _b.GetHashCode(); }
		public bool Equals( DualKey other ) {
			return (other._a == _a && other._b == _b) || (other._a == _b && other._b == _a);
		}
		public static byte[] ToBytes( object obj ) {
			var dualKey = (DualKey)obj;
			// Eight bytes matches ByteCount and holds the two ints that Write emits.
			var bytes = new byte[ 8 ];
			int i = 0;
			dualKey.Write( bytes, ref i );
			return bytes;
		}
		public static object FromBytes( byte[] bytes ) {
			int i = 0;
			return new DualKey( bytes, ref i );
		}

		#region - IByteWriter -

		public void Write( byte[] bytes, ref int i ) {
			DravaRix.XInt.Write( _a, bytes, ref i );
			DravaRix.XInt.Write( _b, bytes, ref i );
		}

		public int ByteCount { get { return 8; } }
		#endregion
	}
}
