using UnityEngine;

namespace DravaRix.UnityExtensions
{
	/// <summary>
	/// Extension methods for Vector3.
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
	}
}
