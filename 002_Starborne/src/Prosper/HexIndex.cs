/*
 * Represents a cell of a hex grid in axial coordinates Q and R, with the third cube coordinate
 * implied as -Q-R, and provides the arithmetic for it. Length is the hex distance from the origin.
 * The ++ and -- operators walk a ring of cells that share one Length, and SpiralIndex numbers
 * cells outward ring by ring from 0 at the origin; the area enumerators and random pickers build
 * on both. The >> and << operators rotate a cell by sixths of a turn, and the line tests compare
 * directions reduced by their gcd. Unknown, with both coordinates at Int32.MinValue, serves as a
 * sentinel, and compact encodings cover a packed int, a nibble byte, three bytes and Bson.
 */
using System;
using System.Collections.Generic;
using MongoDB.Bson.Serialization.Attributes;
using DravaRix;

namespace Prosper {
	/// <summary>
	/// Because this is a mutable struct, Normalize, RotateCw, SetMaxLength and the SpiralIndex
	/// setter change only the variable they are called on, not a copy returned from a property or
	/// collection.
	/// </summary>
	[Serializable]
	[BsonSerializer(typeof(HexIndexSerializer))]
	public struct HexIndex : IByteWriter, IEquatable<HexIndex>, IComparable<HexIndex> {
		/// <summary>
		/// Writes the three bytes of the HexIndex24 conversion at position i and advances i by
		/// three, matching ByteCount.
		/// </summary>
		public void Write(byte[] bytes, ref int i) {
			var x = (HexIndex24) this;
			bytes[i++] = x.Byte1;
			bytes[i++] = x.Byte2;
			bytes[i++] = x.Byte3;
		}

		public int ByteCount => 3;

		/// <summary>
		/// The lambda's argument arrives as an object and is unboxed to HexIndex before conversion.
		/// </summary>
		public static readonly ToBytesMethod ToBytes = R => HexIndex24.ToBytes((HexIndex24)(HexIndex)R);
		public static readonly FromBytesMethod FromBytes = B => (HexIndex)(HexIndex24)HexIndex24.FromBytes(B);
		/// <summary>
		/// Counts the cells within the radius, the centre included: radius 2 gives 3*2*3+1 = 19,
		/// the centre plus rings of 6 and 12.
		/// </summary>
		public static int GetSurfaceArea(int radius) => (3*radius*(radius+1)+1);

		public HexIndex(int q, int r) {
			Q = q;
			R = r;
		}

		/// <summary>
		/// Int16.MinValue is widened to Int32.MinValue, so a 16-bit coordinate holding short's
		/// minimum becomes a component of Unknown.
		/// </summary>
		public HexIndex(short q, short r) {
			Q = q == Int16.MinValue ? Int32.MinValue : q;
			R = r == Int16.MinValue ? Int32.MinValue : r;
		}

		/// <summary>
		/// Both fields are assigned first because a struct constructor cannot use a property setter
		/// before every field is set.
		/// </summary>
		public HexIndex(int spiralIndex) {
			Q = R = 0;
			SpiralIndex = spiralIndex;
		}

		public override string ToString() {
			return this == Unknown ? "[Unknown]" : $"[{Q},{R}]";
		}

		/// <summary>
		/// innerText is a format string: {0} and {1} take Q and R, and {2} takes the colour inside
		/// the style wrapper, which is left out for an empty colour or "default".
		/// </summary>
		public string ToMapLink(string innerText = "[{0},{1}]", string color = "primary") {
			return string.IsNullOrEmpty(color) || color == "default"
				? string.Format("<link=\"hex({0},{1})\">" + innerText + "</link>", Q, R)
				: string.Format("<style=\"{2}\"><link=\"hex({0},{1})\">" + innerText + "</link></style>", Q, R, color);
		}

		/// <summary>
		/// Q is shifted up 11 bits and R has its sign bit cleared before the XOR.
		/// </summary>
		public override int GetHashCode() {
			unchecked {
				return (Q << 11) ^ (R & 0x7fffffff);
			}
		}

		/// <summary>
		/// Equals sqrt(3)/2, the vertical distance between rows of hexes of unit width.
		/// </summary>
		public const float ROW_HEIGHT = .86602540378443864676372317075294F;

		public const float ROW_HEIGHT_x2 = ROW_HEIGHT * 2;

		public const float INV_ROW_HEIGHT = 1 / ROW_HEIGHT;

		public const float HALF_INV_ROW_HEIGHT = .5F * INV_ROW_HEIGHT;

		/// <summary>
		/// Equals 1/(2*sqrt(3)), which the SpiralIndex setter uses to estimate the ring from an
		/// index.
		/// </summary>
		public const double INV_2xSQRT_3 = 0.28867513977602114430131863693047;

		/// <summary>
		/// The getter returns -1 for Unknown and 0 for the origin. Ring 1 is numbered 1 to 6 in the
		/// order (1,0), (0,1), (-1,1), (-1,0), (0,-1), (1,-1), which is the order ++ walks.
		/// </summary>
		public int SpiralIndex {
			get {
				if (Q == Int32.MinValue && R == Int32.MinValue) return -1;
				if (Q == 0 && R == 0) return 0;
				int length;
				unchecked {
					// (x >> 31 | 1) is -1 or 1, the sign of x, so multiplying by it gives |x|.
					// With equal signs the length is |Q+R|; otherwise the branch computes
					// max(|Q|,|R|) without a jump, since ~diff >> 31 & diff is diff when diff >= 0
					// and 0 otherwise.
					if ((Q ^ R) >= 0) {
						length = Q + R;
						length = (length >> 31 | 1) * length;
					} else {
						length = (R >> 31 | 1) * R;
						var diff = (Q >> 31 | 1) * Q - length;
						length += ~diff >> 31 & diff;
					}
				}
				// Counts every cell inside the ring, so ring 2 starts at index 7, one past the 7
				// cells of radius 1.
				var ringStart = 3 * (length - 1) * length + 1;
				// Each branch measures the offset from (length,0) along two of the ring's six
				// edges. For (-1,2): length 2, ringStart 7, R >= 0 and Q != -2, so the index is 7
				// + 2 + 1 = 10.
				if (R >= 0)
					return Q != -length ? ringStart + length - Q : ringStart + length * 3 - R;
				else return Q != length ? ringStart + length * 4 + Q : ringStart + length * 6 + R;
			}
			set {
				if (value < 0) {
					Q = R = Int32.MinValue;
					return;
				}
				// sqrt(4v)/(2*sqrt(3)) equals sqrt(v/3), rounded to the nearest integer to give
				// the ring. For v = 10, sqrt(10/3) is about 1.83, so layer 2, and the walk starts
				// at (2,0), the cell numbered ringStart.
				var layer = Q = (int) (Math.Sqrt(4 * value) * INV_2xSQRT_3 + 0.5);
				R = 0;
				var ri = value - (3 * (layer - 1) * layer + 1);
				if (ri > 0 && layer > 0) {
					// The first step after the ring's start cell is handed to ++.
					if (ri == 1) {
						this = ++this;
						return;
					}

					// Splits the remaining offset into whole edges of length layer and a
					// remainder. For v = 10, ri 3 gives face 1 and ri 1; the cell moves to (0,2),
					// and the step below subtracts 1 from Q, giving (-1,2), which the getter maps
					// back to 10.
					var face = ri / layer;
					ri -= face * layer;
					if (face != 0 && face != 3) {
						if (face == 1 || face == 4) {
							Q = -R;
							R += layer;
						} else {
							Q = -R - Q;
							R = layer;
						}
					}

					if (face >= 3) {
						Q = -Q;
						R = -R;
					}

					unchecked {
						face = Q + R;
						layer = Q;
					}

					// face and layer now hold Q+R and Q of the corner cell, which select the edge
					// direction for the remaining ri steps, following the same sign tests as ++.
					if (face > 0 && R >= 0)
						Q -= ri;
					else if (face < 0 && R <= 0)
						Q += ri;

					if (face <= 0 && layer < 0)
						R -= ri;
					else if (face >= 0 && layer > 0) R += ri;
				}
			}
		}

		/// <summary>
		/// Puts Q in the high 16 bits and R's low 16 bits in the low half. Both coordinates come
		/// back unchanged from Unpack when they fit in a signed short, for example (-1,2) packs to
		/// 0xFFFF0002.
		/// </summary>
		public static int Pack(HexIndex index) {
			unchecked {
				return (index.Q << 16) | (ushort) (index.R & 0xffff);
			}
		}

		/// <summary>
		/// Casting through short sign-extends R, and the arithmetic shift sign-extends Q.
		/// </summary>
		public static HexIndex Unpack(int data) {
			var r = (int) (short) (data & 0x0000ffff);
			var q = data >> 16;
			return new HexIndex(q, r);
		}

		public static bool LinesOverlap(Tuple2<HexIndex> a, HexIndex target) {
			return LineOverlaps(a.First, a.Second, target);
		}

		/// <summary>
		/// The target lies on the segment when its direction from lineStart, after gcd reduction,
		/// matches the segment's direction and it is no farther away than lineEnd.
		/// </summary>
		public static bool LineOverlaps(HexIndex lineStart, HexIndex lineEnd, HexIndex target) {
			if (lineStart == Unknown || lineEnd == Unknown || target == Unknown) return false;
			if (lineStart == lineEnd) return lineStart == target;
			var sd = lineEnd - lineStart;
			var td = target - lineStart;
			// This test is needed because NormalizedDirection turns a zero vector into (1,0).
			if (td == Zero) return true;
			var sdd = sd.NormalizedDirection;
			var tdd = td.NormalizedDirection;
			return sdd == tdd & td.Length <= sd.Length;
		}

		public static bool LinesOverlap(Tuple2<HexIndex> a, Tuple2<HexIndex> b) {
			return LinesOverlap(a.First, a.Second, b.First, b.Second);
		}

		/// <summary>
		/// Segments overlap only if they lie on one line, running along the same or the opposite
		/// direction; the dot products then test whether their extents intersect along it.
		/// </summary>
		public static bool LinesOverlap(HexIndex a1, HexIndex a2, HexIndex b1, HexIndex b2) {
			if (a1 == Unknown || a2 == Unknown || b1 == Unknown || b2 == Unknown) return false;
			// Segments of zero length are reduced to point tests before any direction is taken,
			// because a zero vector would normalize to (1,0).
			if (a1 == a2) return b1 == b2 ? a1 == b1 : LineOverlaps(b1, b2, a1);
			if (b1 == b2) return LineOverlaps(a1, a2, b1);
			var da = (a2 - a1).NormalizedDirection;
			// Taken from b2 toward b1, so the segments are parallel when db equals da or -da.
			var db = (b1 - b2).NormalizedDirection;
			if (da != db && da != -db) return false;
			var dc = (b1 - a1).NormalizedDirection;
			// When b1 lies off a's line, the direction from a1 to b1 differs from both da and -da.
			if (b1 != a1 && dc != da && dc != -da) return false;
			if (Dot(da, b1 - a1) >= 0)
				return Dot(-da, b1 - a2) >= 0 || Dot(-da, b2 - a2) >= 0;
			else return Dot(da, b2 - a1) >= 0;
		}

		/// <summary>
		/// Takes the plain product of the coordinates, not a hex metric; the overlap test uses only
		/// its sign.
		/// </summary>
		public static int Dot(HexIndex a, HexIndex b) {
			return a.Q * b.Q + a.R * b.R;
		}

		public int DistanceTo(HexIndex other) {
			return (other - this).Length;
		}

		/// <summary>
		/// Scales the vector toward the origin only when it is longer than the limit, for example
		/// (4,0) with limit 2 becomes (2,0). The double operator rounds each coordinate.
		/// </summary>
		public void SetMaxLength(int length) {
			unchecked {
				var len = XInt.NotZero(Length);
				if (len > length) this *= (double)length / len;
			}
		}

		public void SetMaxDistance(int distance, HexIndex from) {
			this = from + (this - from).WithMaxLength(distance);
		}

		public HexIndex WithMaxLength(int length) {
			unchecked {
				var len = XInt.NotZero(Length);
				if (len > length) return this * ((double)length / len);
				return this;
			}
		}

		public HexIndex WithMaxDistance(int distance, HexIndex from) {
			return from + (this - from).WithMaxLength(distance);
		}

		public HexIndex WithLength(int length) {
			unchecked {
				return this * ((double)length / XInt.NotZero(Length));
			}
		}

		/// <summary>
		/// Deterministic: the same cell and seed always give the same value. Bits of the seed
		/// choose the shift amounts, and three rounds mix the coordinates with the running hash and
		/// the distance from this cell.
		/// </summary>
		public float RandomValue(int seed) {
			var rand = 0;
			var q = Q + 16384;
			var r = R + 16384;
			var dqd = seed & 1;
			var drd = 1 + ((seed / 3) & 1);
			var p = this;
			for (var n = 0; n < 3; n++) {
				var d = p.DistanceTo(this);
				rand = q ^ r ^ rand ^ d;
				var m = 1 + ((63 - (d ^ seed)) & 63);
				q += ((r >> dqd) & 15) + ((rand >> 3) % m) - (m >> 1);
				r -= ((q >> drd) & 15) + ((rand >> 8) % m) - (m >> 1);
				// XOR swap of q and r.
				q ^= r;
				r = q ^ r;
				q ^= r;
				p.Q = q;
				p.R = r;
			}

			// The mixed value stays under 2^16, so the fraction is taken from its low byte.
			var res = rand / 256d;
			return (float) (res - (int) res);
		}

		/// <summary>
		/// Divides both coordinates by the hex length and rounds them. A zero vector becomes (1,0),
		/// and when |Q| equals |R|, Q is nudged away from zero before the division. For (3,1) the
		/// length is 4, which gives (1,0).
		/// </summary>
		public void Normalize() {
			unchecked {
				var qd = Q * (Q >> 31 | 1);
				var rd = R * (R >> 31 | 1);
				double length = (Q > 0) == (R > 0) ? XInt.Abs(Q + R) : Math.Max(qd, rd);
				if (qd == rd) Q += Q > 0 ? 1 : -1;
				if (length <= 0d) {
					Q = 1;
					R = 0;
				} else {
					Q = (int) Math.Round(Q / length);
					R = (int) Math.Round(R / length);
				}
			}
		}

		/// <summary>
		/// Hex distance from the origin: |Q+R| when the signs match, otherwise max(|Q|,|R|). For
		/// example (2,-3) has length 3 and (2,1) has length 3.
		/// </summary>
		public int Length {
			get {
				unchecked {
					return (Q > 0) != (R > 0) ? Math.Max(XInt.Abs(Q), XInt.Abs(R)) : XInt.Abs(Q + R);
				}
			}
			set {
				unchecked {
					var mulQ = (double)value / Length;
					Q = (int)Math.Round(Q * mulQ);
					R = (int)Math.Round(R * mulQ);
				}
			}
		}

		/// <summary>
		/// Returns a new value and leaves this one unchanged, giving Right for a zero vector. It
		/// decides the sign case with sign bits, whereas Normalize uses comparisons with zero.
		/// </summary>
		public HexIndex Normalized {
			get {
				unchecked {
					var qd = Q * (Q >> 31 | 1);
					var rd = R * (R >> 31 | 1);
					double length = Q >> 31 == R >> 31 ? XInt.Abs(Q + R) : Math.Max(qd, rd);
					if (length <= 0d) return Right;
					int q = Q, r = R;
					if (qd == rd) q += q > 0 ? 1 : -1;
					return new HexIndex((int) Math.Round(q / length), (int) Math.Round(r / length));
				}
			}
		}

		/// <summary>
		/// Reduces the vector to its smallest whole step: axis vectors become unit vectors, and
		/// others are divided by gcd(|Q|,|R|), with shortcuts when one magnitude is 1, or is 2 and
		/// the other is even.
		/// </summary>
		public HexIndex NormalizedDirection {
			get {
				unchecked {
					if (R == 0) return new HexIndex(Q >> 31 | 1, 0);
					if (Q == 0) return new HexIndex(0, R >> 31 | 1);
					var qd = Q * (Q >> 31 | 1);
					var rd = R * (R >> 31 | 1);
					if (qd == 1 || rd == 1) return this;
					if (qd == 2 && (rd & 1) == 0) return new HexIndex(Q >> 31 | 1, R >> 1);
					if (rd == 2 && (qd & 1) == 0) return new HexIndex(Q >> 1, R >> 31 | 1);
					// Euclid's algorithm. For (4,-6) it runs 6,4 → 4,2 → 2,0, leaving qd = 2, and
					// the result is (2,-3).
					while (rd != 0)
					{
						var t = rd;
						rd = qd % rd;
						qd = t;
					}

					return new HexIndex(Q / qd, R / qd);
				}
			}
		}

		public IEnumerable<HexIndex> NeighboursAndSelf {
			get {
				yield return this;
				var dq = 1;
				var dr = 0;
				// dq += dr; dr -= dq rotates the offset one sixth per pass: (1,0), (1,-1), (0,-1),
				// (-1,0), (-1,1), (0,1).
				for (var i = 0; i < 6; i++) {
					var n = new HexIndex(this.Q + dq, this.R + dr);
					yield return n;
					dq += dr;
					dr -= dq;
				}
			}
		}

		public IEnumerable<HexIndex> Neighbours {
			get {
				var dq = 1;
				var dr = 0;
				for (var i = 0; i < 6; i++) {
					yield return new HexIndex(Q + dq, R + dr);
					dq += dr;
					dr -= dq;
				}
			}
		}


		/// <summary>
		/// Starts at radius steps to the Right and walks the ring with ++ for 6*radius cells. A
		/// negative radius yields nothing.
		/// </summary>
		public IEnumerable<HexIndex> GetCircle(int radius) {
			if (radius == 0) {
				yield return this;
				yield break;
			}
			var n = Right * radius;
			var i = radius * 6;
			while (i > 0) {
				yield return this + n;
				n++;
				--i;
			}
		}

		public IEnumerable<HexIndex> GetArea(int radius) {
			unchecked {
				if (radius < 0) yield break;
				var h = this;
				yield return h;
				// Any cell at distance 350 or more from the origin, not from this cell, is left
				// out; GetRandomOnMap draws from that same radius.
				const int maxLength = 350;
				// After the inner loop has walked 6*r cells, y is back at (r,0), so incrementing Q
				// moves it to the start of the next ring.
				for (var y = Right; y.Q <= radius; y.Q++) {
					for (var yy = y.Q*6; yy > 0; yy--)
					{
						var hh = h + y;
						if (hh.Length < maxLength) yield return hh;
						y++;
					}
				}
			}
		}

		/// <summary>
		/// Fixed seed, so the sequence from OldGetRandomInArea repeats on each run of the process.
		/// </summary>
		static readonly Random _rand = new Random(1642);

		/// <summary>
		/// Walks each ring backward with --, outermost ring first, and yields the centre last.
		/// </summary>
		public IEnumerable<HexIndex> GetAreaInReverse(int radius) {
			if (radius < 0) yield break;
			var offset = new HexIndex(radius, 0);
			for (; offset.Q > 0; offset.Q--) {
				for (var diff = offset.Q * 6; diff > 0; diff--) {
					offset--;
					yield return this + offset;
				}
			}
			yield return this;
		}

		/// <summary>
		/// Like GetArea without the centre; a radius of 0 yields nothing.
		/// </summary>
		public IEnumerable<HexIndex> GetSurroundingArea(int radius) {
			unchecked {
				if (radius < 0) yield break;
				var offset = new HexIndex(1, 0);
				for (var i = 1; i <= radius; i++) {
					var diff = offset.Q * 6;
					for (; diff > 0; diff--)
					{
						var h = this + offset;
						yield return h;
						offset++;
					}

					offset.Q++;
				}
			}
		}

		/// <summary>
		/// With radiusStart above radiusEnd, rings are walked outer to inner with --, and the
		/// centre comes last if radiusEnd is at most 0. Otherwise the centre comes first when
		/// radiusStart is at most 0, followed by rings in ascending order.
		/// </summary>
		public IEnumerable<HexIndex> GetArea(int radiusStart, int radiusEnd) {
			if (radiusStart > radiusEnd) {
				var offset = new HexIndex(radiusStart, 0);
				for (; offset.Q >= radiusEnd; offset.Q--) {
					var diff = offset.Q * 6;
					for (; diff > 0; diff--) {
						offset--;
						yield return this + offset;
					}
				}

				if (radiusEnd <= 0) yield return this;
			} else {
				if (radiusStart <= 0) yield return this;
				if (radiusStart <= 0) radiusStart = 1;
				for (var y = new HexIndex(radiusStart, 0); y.Q <= radiusEnd; y.Q++) {
					var diff = y.Q * 6;
					for (; diff > 0; diff--) {
						yield return this + y;
						y++;
					}
				}
			}
		}

		public IEnumerable<HexIndex> GetSurroundingAreaInReverse(int radius) {
			var offset = new HexIndex(radius, 0);
			for (; offset.Q > 0; offset.Q--) {
				var diff = offset.Q * 6;
				for (; diff > 0; diff--) {
					offset--;
					yield return this + offset;
				}
			}
		}

		/// <summary>
		/// Counts outside 1 to 5 leave the value unchanged.
		/// </summary>
		public void RotateCw(int n) {
			if (n <= 0 || n >= 6) return;
			for (var a = 0; a < n; a++) RotateCw();
		}

		/// <summary>
		/// (1,0) becomes (0,1), the same step as RotatedCw and &gt;&gt; 1.
		/// </summary>
		public void RotateCw() {
			R += Q;
			Q -= R;
		}

		public void RotateCcw(int n) {
			if (n <= 0 || n >= 6) return;
			for (var a = 0; a < n; a++) RotateCcw();
		}

		public void RotateCcw() {
			Q += R;
			R -= Q;
		}

		public HexIndex RotatedCw => new HexIndex(-R, R + Q);
		public HexIndex RotatedCcw => new HexIndex(R + Q, -Q);

		/// <summary>
		/// Aligned keeps the length but snaps to the nearest axis direction through Normalized.
		/// </summary>
		public HexIndex AlignedCw => (RotatedCw + this).Normalized * Length;
		public HexIndex AlignedCcw => (RotatedCcw + this).Normalized * Length;
		public HexIndex Aligned => Normalized * Length;

		public static readonly HexIndex Zero = new HexIndex(0, 0);
		public static readonly HexIndex One = new HexIndex(1, 1);
		public static readonly HexIndex Left = new HexIndex(-1, 0);
		public static readonly HexIndex Right = new HexIndex(1, 0);
		public static readonly HexIndex ForwardLeft = new HexIndex(0, -1);
		public static readonly HexIndex BackRight = new HexIndex(0, 1);
		public static readonly HexIndex ForwardRight = new HexIndex(1, -1);
		public static readonly HexIndex BackLeft = new HexIndex(-1, 1);

		public static HexIndex GetRandomOnMap() { return GetRandomInArea(350); }
		public static HexIndex GetRandomOnMap(Random random) { return GetRandomInArea(350, random); }
		public static HexIndex GetRandomInArea(HexIndex center, int radius) { return center + GetRandomInArea(radius); }
		public static HexIndex GetRandomInArea(HexIndex center, int radius, Random random) { return center + GetRandomInArea(radius, random); }
		/// <summary>
		/// A uniform spiral index over the surface area makes every cell within the radius equally
		/// likely. This overload seeds a fresh Random on each call.
		/// </summary>
		public static HexIndex GetRandomInArea(int radius) {
			return new HexIndex(new Random().Next(0, GetSurfaceArea(radius)));
		}
		public static HexIndex GetRandomInArea(int radius, Random random) {
			return new HexIndex(random.Next(0, GetSurfaceArea(radius)));
		}
		/// <summary>
		/// Picks one of three 120-degree sectors and combines two axis vectors, each scaled by a
		/// float.
		/// </summary>
		public static HexIndex OldGetRandomInArea(int radius) {
			var x = (float) (_rand.NextDouble()*radius);
			var y = (float) (_rand.NextDouble()*radius);
			var n = (float) (_rand.NextDouble()*3);
			if (n < 1) return Right*x + BackLeft*y;
			if (n < 2) return BackLeft*x + ForwardLeft*y;
			return ForwardLeft*x + Right*y;
		}
		/// <summary>
		/// Sentinel for no cell: ToString prints it as [Unknown], SpiralIndex maps it to -1, and
		/// the line tests return false for it.
		/// </summary>
		public static readonly HexIndex Unknown = new HexIndex(Int32.MinValue, Int32.MinValue);

		public int Q;
		public int R;

		/// <summary>
		/// Keeps the low 4 bits of each coordinate, Q in the high nibble. Only -8 to 7 round-trip:
		/// (-1,2) becomes 0xF2.
		/// </summary>
		public static explicit operator byte(HexIndex index) {
			return (byte) (((index.Q & 0xf) << 4) | (index.R & 0xf));
		}

		/// <summary>
		/// Casting to sbyte and shifting right sign-extends each nibble, so 0xF2 gives back (-1,2).
		/// </summary>
		public static explicit operator HexIndex(byte data) {
			return new HexIndex(((sbyte) data) >> 4, ((sbyte) ((data << 4) & 0xF0)) >> 4);
		}

		public static HexIndex operator +(HexIndex lhs, HexIndex rhs) {
			return new HexIndex(lhs.Q + rhs.Q, lhs.R + rhs.R);
		}

		public static HexIndex operator -(HexIndex lhs, HexIndex rhs) {
			return new HexIndex(lhs.Q - rhs.Q, lhs.R - rhs.R);
		}

		public static HexIndex operator +(HexIndex rhs) {
			return rhs;
		}

		public static HexIndex operator -(HexIndex rhs) {
			return new HexIndex(-rhs.Q, -rhs.R);
		}

		public static HexIndex operator *(HexIndex lhs, double rhs) {
			return new HexIndex((int) Math.Round(lhs.Q * rhs), (int) Math.Round(lhs.R * rhs));
		}

		public static HexIndex operator *(double lhs, HexIndex rhs) {
			return new HexIndex((int) Math.Round(rhs.Q * lhs), (int) Math.Round(rhs.R * lhs));
		}

		/// <summary>
		/// Float scaling adds .5 and truncates toward zero, while the double operators use
		/// Math.Round, which rounds ties to even, so -1.5 becomes -1 here and -2 there.
		/// </summary>
		public static HexIndex operator *(HexIndex lhs, float rhs) {
			return new HexIndex((int) (lhs.Q * rhs + .5f), (int) (lhs.R * rhs + .5f));
		}

		public static HexIndex operator *(float lhs, HexIndex rhs) {
			return new HexIndex((int) (rhs.Q * lhs + .5f), (int) (rhs.R * lhs + .5f));
		}

		public static HexIndex operator *(HexIndex lhs, int rhs) {
			return new HexIndex(lhs.Q * rhs, lhs.R * rhs);
		}

		public static HexIndex operator *(int lhs, HexIndex rhs) {
			return new HexIndex(rhs.Q * lhs, rhs.R * lhs);
		}

		public static HexIndex operator /(HexIndex lhs, double rhs) {
			rhs = 1d / rhs;
			return new HexIndex((int) Math.Round(lhs.Q * rhs), (int) Math.Round(lhs.R * rhs));
		}

		public static HexIndex operator /(double lhs, HexIndex rhs) {
			return new HexIndex((int) Math.Round(lhs / rhs.Q), (int) Math.Round(lhs / rhs.R));
		}

		public static HexIndex operator /(HexIndex lhs, float rhs) {
			rhs = 1f / rhs;
			return new HexIndex((int) (lhs.Q * rhs + .5f), (int) (lhs.R * rhs + .5f));
		}

		public static HexIndex operator /(float lhs, HexIndex rhs) {
			return new HexIndex((int) (lhs / rhs.Q + .5f), (int) (lhs / rhs.R + .5f));
		}

		public static HexIndex operator /(HexIndex lhs, int rhs) {
			return new HexIndex(lhs.Q / rhs, lhs.R / rhs);
		}

		public static HexIndex operator /(int lhs, HexIndex rhs) {
			return new HexIndex(rhs.Q / lhs, rhs.R / lhs);
		}

		public static bool operator ==(HexIndex lhs, HexIndex rhs) {
			return lhs.Q == rhs.Q && lhs.R == rhs.R;
		}

		public static bool operator !=(HexIndex lhs, HexIndex rhs) {
			return lhs.Q != rhs.Q || lhs.R != rhs.R;
		}

		public override bool Equals(object obj) {
			return obj is HexIndex && this == (HexIndex) obj;
		}

		public bool Equals(HexIndex other) {
			return Q == other.Q && R == other.R;
		}

		/// <summary>
		/// Negates i and reuses the + operator.
		/// </summary>
		public static HexIndex operator -(HexIndex operand, int i) {
			i = -i;
			return operand + i;
		}

		/// <summary>
		/// Steps of ±1 go to ++ and --, and an operand of zero length comes back unchanged. For
		/// other steps, the offset is measured from the corner cell found by AlignedCcw, the corner
		/// is rotated by whole multiples of Length, and the remainder is added along the edge
		/// direction.
		/// </summary>
		public static HexIndex operator +(HexIndex operand, int i) {
			if (i == 1) return ++operand;
			if (i == -1) return --operand;
			var l = operand.Length;
			if (l <= 0) { }
			else {
				var h = operand.AlignedCcw;
				var di = operand.DistanceTo(h);
				i += di;
				h >>= i / l;
				unchecked {
					i %= l;
				}

				if (i < 0) {
					i += l;
					h >>= -1;
				}
				if (i > 0) h += (h.RotatedCw - h).Normalized * i;
				operand = h;
			}

			return operand;
		}

		/// <summary>
		/// Moves to the next cell of the same ring by changing Q and R by at most one each, chosen
		/// by the signs of Q, R and Q+R. (1,0) goes to (0,1), and (2,0) goes to (1,1). -- undoes
		/// it.
		/// </summary>
		public static HexIndex operator ++(HexIndex operand) {
			unchecked {
				var q = operand;
				var qr = operand.Q + operand.R;
				if (qr > 0 && operand.R >= 0)
					--q.Q;
				else if (qr < 0 && operand.R <= 0)
					++q.Q;
				if (qr <= 0 && operand.Q < 0)
					--q.R;
				else if (qr >= 0 && operand.Q > 0)
					++q.R;
				return q;
			}
		}

		public static HexIndex operator --(HexIndex operand) {
			unchecked {
				var q = operand;
				var qr = operand.Q + operand.R;
				if (qr >= 0 && operand.R > 0)
					++q.Q;
				else if (qr <= 0 && operand.R < 0)
					--q.Q;
				if (qr < 0 && operand.Q <= 0)
					++q.R;
				else if (qr > 0 && operand.Q >= 0)
					--q.R;
				return q;
			}
		}

		/// <summary>
		/// Rotates in steps of one sixth, any count taken modulo 6. Odd sixths use the RotatedCw
		/// formula, two sixths use (-R-Q, Q), and three or more negate. For example (1,0) &gt;&gt;
		/// 4 gives (0,-1).
		/// </summary>
		public static HexIndex operator >> (HexIndex operand, int rotations) {
			rotations %= 6;
			if (rotations < 0) rotations += 6;
			if (rotations % 3 != 0)
				if (rotations % 3 == 1) operand = new HexIndex(-operand.R, operand.R + operand.Q);
				else operand = new HexIndex(-operand.R - operand.Q, operand.Q);
			if (rotations >= 3) operand *= -1;
			return operand;
		}

		/// <summary>
		/// Mirror of &gt;&gt;, turning the other way, so (x &gt;&gt; n) &lt;&lt; n returns x.
		/// </summary>
		public static HexIndex operator <<(HexIndex operand, int rotations) {
			rotations %= 6;
			if (rotations < 0) rotations += 6;
			if (rotations % 3 != 0)
				if (rotations % 3 == 1) operand = new HexIndex(operand.R + operand.Q, -operand.Q);
				else operand = new HexIndex(operand.R, -operand.R - operand.Q);
			if (rotations >= 3) operand *= -1;
			return operand;
		}

		/// <summary>
		/// Orders by ring length, then by Q and R. Different cells never compare as 0.
		/// </summary>
		public int CompareTo(HexIndex other) {
			if (Q == other.Q && R == other.R) return 0;
			var c = Length.CompareTo(other.Length);
			if (c != 0) return c;
			c = Q.CompareTo(other.Q);
			return c != 0 ? c : R.CompareTo(other.R);
		}
	}
}
