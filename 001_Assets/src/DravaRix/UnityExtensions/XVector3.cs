using UnityEngine;

namespace DravaRix.UnityExtensions
{
	/// <summary>
	/// Extension methods for Vector3: products, comparison, and moving points and directions
	/// between world space and a transform's local space.
	/// </summary>
	public static class XVector3
	{
		/// <summary>
		/// The rotation that turns the forward axis onto v.
		/// </summary>
		public static Quaternion Rotation(this Vector3 v)
		{
			return Quaternion.LookRotation(v);
		}

		public static float Dot(this Vector3 v, Vector3 other)
		{
			return Vector3.Dot(v, other);
		}

		public static Vector3 Cross(this Vector3 v, Vector3 other)
		{
			return Vector3.Cross(v, other);
		}

		/// <summary>
		/// True when v lies within threshold of other.
		/// </summary>
		public static bool Aproximates(this Vector3 v, Vector3 other, float threshold)
		{
			return Vector3.Distance(v, other) <= threshold;
		}

		public static Vector4 ToVector4(this Vector3 v, float w)
		{
			return new Vector4(v.x, v.y, v.z, w);
		}

		/// <summary>
		/// The world point v in the local space of localSpace.
		/// </summary>
		public static Vector3 To(this Vector3 v, Transform localSpace)
		{
			return localSpace.InverseTransformPoint(v);
		}

		/// <summary>
		/// A direction given in the local space of localSpace, turned into world space; only the
		/// rotation applies.
		/// </summary>
		public static Vector3 FromLocalDirection(this Vector3 v, Transform localSpace)
		{
			return localSpace.rotation * v;
		}

		/// <summary>
		/// A world direction turned into the local space of localSpace; only the rotation applies.
		/// </summary>
		public static Vector3 ToLocalDirection(this Vector3 v, Transform localSpace)
		{
			return Quaternion.Inverse(localSpace.rotation) * v;
		}

		/// <summary>
		/// v dropped onto the ground plane (y = 0).
		/// </summary>
		public static Vector3 Flatten(this Vector3 v)
		{
			return new Vector3(v.x, 0f, v.z);
		}

		/// <summary>
		/// Straight-line distance between the two points.
		/// </summary>
		public static float DistanceTo(this Vector3 v, Vector3 other)
		{
			return Vector3.Distance(v, other);
		}
	}
}
