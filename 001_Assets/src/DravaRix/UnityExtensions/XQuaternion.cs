/*
 * Extension helpers for Unity quaternions treated as rotations. They compute differences, scale
 * and blend rotations, and compare rotations by where they send forward. Magnitude is the angle
 * from identity in degrees, and GetNormalized rescales a rotation to one degree through Multiply.
 */
using UnityEngine;

using System;

namespace DravaRix.UnityExtensions
{
	public static class XQuaternion
	{
		public static Quaternion Minus(this Quaternion v, Quaternion other)
		{
			// Returns q with other * q == v, the rotation left after undoing other.
			return Quaternion.Inverse(other) * v;
		}

		public static Quaternion Multiply(this Quaternion v, Single amount)
		{
			// Unclamped slerp from identity scales the rotation angle: 90° about Y with amount 0.5
			// gives 45°, and amount 2 gives 180°.
			return Quaternion.SlerpUnclamped(Quaternion.identity, v, amount);
		}

		public static Quaternion Inversed(this Quaternion v)
		{
			return Quaternion.Inverse(v);
		}
		
		public static Quaternion Randomize(this Quaternion v, Single amount)
		{
			// Amount 0 keeps v and 1 gives the random rotation; Slerp clamps amounts outside that
			// range.
			return Quaternion.Slerp(v, XVector3.Rotation(UnityEngine.Random.onUnitSphere), amount);
		}

		public static Quaternion LerpTo(this Quaternion v, Quaternion other, Single amount)
		{
			return Quaternion.Lerp(v, other, amount);
		}
		
		public static Quaternion SLerpTo(this Quaternion v, Quaternion other, Single amount)
		{
			return Quaternion.Slerp(v, other, amount);
		}

		public static Boolean Aproximates(this Quaternion v, Quaternion other, Single threshold)
		{
			// Compares only where each rotation sends forward, so rotations that differ by a twist
			// about that axis still match.
			return (v * Vector3.forward).Aproximates(other * Vector3.forward, threshold);
		}

		public static Single GetMagnitude(this Quaternion v)
		{
			return Quaternion.Angle(Quaternion.identity, v);
		}

		public static Quaternion GetNormalized(this Quaternion v)
		{
			// Scales the angle to one degree: a 90° rotation uses amount 1/90.
			return v.Multiply(1f / Quaternion.Angle(Quaternion.identity, v));
		}

		public static Single Dot(this Quaternion v, Quaternion other)
		{
			return Quaternion.Dot(v, other);
		}
	}
}
