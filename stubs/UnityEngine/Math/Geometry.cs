// Stand-in for the engine's UnityEngine.Bounds, Plane and Ray: an axis-aligned box, a plane by normal
// and distance, and a ray, with the tests the code makes on them.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Bounds
	{
		Vector3 centerValue;

		Vector3 extentsValue;

		public Bounds(Vector3 center, Vector3 size)
		{
			centerValue = center;
			extentsValue = size * 0.5f;
		}

		public Vector3 center
		{
			get { return centerValue; }
			set { centerValue = value; }
		}

		public Vector3 size
		{
			get { return extentsValue * 2f; }
			set { extentsValue = value * 0.5f; }
		}

		public Vector3 extents
		{
			get { return extentsValue; }
			set { extentsValue = value; }
		}

		public Vector3 min
		{
			get { return centerValue - extentsValue; }
			set { SetMinMax(value, max); }
		}

		public Vector3 max
		{
			get { return centerValue + extentsValue; }
			set { SetMinMax(min, value); }
		}

		public void SetMinMax(Vector3 min, Vector3 max)
		{
			extentsValue = (max - min) * 0.5f;
			centerValue = min + extentsValue;
		}

		public void Encapsulate(Vector3 point)
		{
			SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point));
		}

		public void Encapsulate(Bounds bounds)
		{
			Encapsulate(bounds.min);
			Encapsulate(bounds.max);
		}

		public bool Contains(Vector3 point)
		{
			Vector3 lo = min;
			Vector3 hi = max;
			return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y && point.z >= lo.z && point.z <= hi.z;
		}

		public override string ToString()
		{
			return "Center: " + centerValue + ", Extents: " + extentsValue;
		}
	}

	[Serializable]
	public struct Ray
	{
		Vector3 originValue;

		Vector3 directionValue;

		public Ray(Vector3 origin, Vector3 direction)
		{
			originValue = origin;
			directionValue = direction.normalized;
		}

		public Vector3 origin
		{
			get { return originValue; }
			set { originValue = value; }
		}

		public Vector3 direction
		{
			get { return directionValue; }
			set { directionValue = value.normalized; }
		}

		public Vector3 GetPoint(float distance)
		{
			return originValue + directionValue * distance;
		}

		public override string ToString()
		{
			return "Origin: " + originValue + ", Dir: " + directionValue;
		}
	}

	[Serializable]
	public struct Plane
	{
		Vector3 normalValue;

		float distanceValue;

		public Plane(Vector3 inNormal, Vector3 inPoint)
		{
			normalValue = inNormal.normalized;
			distanceValue = -Vector3.Dot(normalValue, inPoint);
		}

		public Plane(Vector3 inNormal, float d)
		{
			normalValue = inNormal.normalized;
			distanceValue = d;
		}

		public Vector3 normal
		{
			get { return normalValue; }
			set { normalValue = value; }
		}

		public float distance
		{
			get { return distanceValue; }
			set { distanceValue = value; }
		}

		public float GetDistanceToPoint(Vector3 point)
		{
			return Vector3.Dot(normalValue, point) + distanceValue;
		}

		public bool GetSide(Vector3 point)
		{
			return GetDistanceToPoint(point) > 0f;
		}

		public bool Raycast(Ray ray, out float enter)
		{
			float vdot = Vector3.Dot(ray.direction, normalValue);
			float ndot = -Vector3.Dot(ray.origin, normalValue) - distanceValue;
			if (Mathf.Approximately(vdot, 0f))
			{
				enter = 0f;
				return false;
			}
			enter = ndot / vdot;
			return enter > 0f;
		}

		public override string ToString()
		{
			return "(normal:" + normalValue + ", distance:" + distanceValue + ")";
		}
	}
}
