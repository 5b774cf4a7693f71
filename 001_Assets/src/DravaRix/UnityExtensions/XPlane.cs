/*
 * Extension helpers for Unity's Plane. They mirror points, prune a linked list of points by side,
 * move planes between spaces, intersect segments and rays, and map points to and from 2D
 * coordinates on the plane. The file also provides planes flipped, compared for symmetry, and
 * deduplicated. Signed distances come from Plane.GetDistanceToPoint throughout, except in the
 * coordinate methods, which compute their own dot products against distance.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

namespace DravaRix.UnityExtensions
{
	public static class XPlane
	{
		/// <summary>
		/// Moves the point twice its signed distance against the normal. Example: normal (0,1,0),
		/// distance 0, point (0,3,0) gives distance 3 and result (0,-3,0).
		/// </summary>
		public static Vector3 MirrorPoint(this Plane plane, Vector3 point)
		{
			return point - plane.normal * plane.GetDistanceToPoint(point) * 2f;
		}

		/// <summary>
		/// Removes every item whose point lies on the plane's positive side (GetSide true).
		/// </summary>
		public static void RemovePoints<T>(this Plane plane, LinkedList<T> points, Func<T, Vector3> getPoint)
		{
			if (points.Count <= 0)
				return;

			LinkedListNode<T> node = points.First;

			while (node != null)
			{
				// Next is saved before a possible Remove, since removal detaches the node from the
				// list.
				LinkedListNode<T> next = node.Next;

				Vector3 point = getPoint(node.Value);

				if (plane.GetSide(point) == true)
					points.Remove(node);

				node = next;
			}
		}

		public static Plane TransformBy(this Plane plane, Matrix4x4 matrix)
		{
			Vector3 normal = matrix.MultiplyVector(plane.normal);

			// The new distance is the transformed normal dotted with the transformed point normal
			// * distance; MultiplyPoint3x4 applies translation, while MultiplyVector does not.
			float distance = normal.Dot(matrix.MultiplyPoint3x4(plane.normal * plane.distance));

			return new Plane(normal, distance);
		}

		public static Plane From(this Plane plane, Transform localSpace)
		{
			Vector3 normal = plane.normal.FromLocalDirection(localSpace);
			// The new distance adds the normal's component along the transform's position to the
			// old distance.
			float distance = normal.Dot(localSpace.position) + plane.distance;

			return new Plane(normal, distance);
		}
		
		public static Plane To(this Plane plane, Transform localSpace)
		{
			Vector3 normal = plane.normal.ToLocalDirection(localSpace);
			float distance = normal.Dot((plane.normal * plane.distance).To(localSpace));

			return new Plane(normal, distance);
		}
		
		public static Vector3 CutLine(this Plane plane, Vector3 p1, Vector3 p2)
		{
			float distance1 = plane.GetDistanceToPoint(p1).Abs();
			float distance2 = plane.GetDistanceToPoint(p2).Abs();

			// Interpolates by the ratio of absolute distances. For points on opposite sides,
			// distances 1 and 3 give a factor of 0.25, a quarter of the way from p1.
			return p1 + (p2 - p1) * (distance1 / (distance1 + distance2));
		}

		public static Vector3 CutRay(this Plane plane, Ray ray)
		{
			float distance;

			// When Raycast reports no hit in front of the ray, the ray's origin is returned
			// instead of a point on the plane.
			return plane.Raycast(ray, out distance) ? ray.origin + ray.direction * distance : ray.origin;
		}

		public static Boolean CutsRay(this Plane plane, Ray ray)
		{
			// The sign of the origin's side makes the normal point toward the origin; a negative
			// dot with the direction means the ray heads toward the plane. Example: normal
			// (0,1,0), distance 0, origin (0,5,0), direction (0,-1,0) gives -1 < 0, so true.
			return (plane.normal * (plane.normal.Dot(ray.origin) + plane.distance).Sign()).Dot(ray.direction) < 0;
		}

		#region local coordinates

		//From cg.stackexchange.com/questions/4467/transforming-points-to-plane-coordinates
		public static Vector3 GetCoordinates(this Plane plane, float x, float y)
		{
			// Basis r = normal × up, s = r × normal, with origin normal * distance. For normal
			// (0,0,1), r is (-1,0,0) and s is (0,1,0), so x runs along -X and y along +Y.
			Vector3 r = plane.normal.Cross(Vector3.up);
			Vector3 s = r.Cross(plane.normal);

			return plane.normal * plane.distance + r * x + s * y;
		}

		public static Vector3 GetCoordinates(this Plane plane, Vector2 coordinates)
		{
			return plane.GetCoordinates(coordinates.x, coordinates.y);
		}

		//http://www.gamedev.net/page/resources/_/technical/math-and-physics/coordinates-in-the-3d-plane-r1687
		public static Vector2 GetCoordinates(this Plane plane, float x, float y, float z)
		{
			// D is how far normal·p exceeds distance; subtracting normal * D moves the point along
			// the normal. The two results are its dot products with GetRight and GetUp.
			float D = plane.normal.x * x + plane.normal.y * y + plane.normal.z * z - plane.distance;
			x = x - plane.normal.x * D;
			y = y - plane.normal.y * D;
			z = z - plane.normal.z * D;

			return new Vector2(plane.normal.z * x + plane.normal.x * z,
							   plane.normal.x * plane.normal.y * x +
							   (plane.normal.x * plane.normal.x - plane.normal.z * plane.normal.z) * y +
							   plane.normal.z * plane.normal.y * z);
		}

		//From cg.stackexchange.com/questions/4467/transforming-points-to-plane-coordinates
		public static Vector2 GetCoordinates(this Plane plane, Vector3 worldCoordinates)
		{
			// Same r and s basis as the (x, y) overload, so that method maps these coordinates
			// back to a point.
			Vector3 r = plane.normal.Cross(Vector3.up);
			Vector3 s = r.Cross(plane.normal);

			worldCoordinates -= plane.normal * (plane.normal.Dot(worldCoordinates) - plane.distance);

			return new Vector2(r.Dot(worldCoordinates), s.Dot(worldCoordinates));
		}

		//From stackoverflow.com/questions/23472048/projecting-3d-points-to-2d-plane
		public static Vector3 GetUp(this Plane plane)
		{
			// GetDown returns the negation of this vector, and GetLeft the negation of GetRight.
			return new Vector3(plane.normal.x * plane.normal.y, plane.normal.x * plane.normal.x - plane.normal.z * plane.normal.z, plane.normal.z * plane.normal.y);
		}

		//From stackoverflow.com/questions/23472048/projecting-3d-points-to-2d-plane
		public static Vector3 GetRight(this Plane plane)
		{
			return new Vector3(plane.normal.z, 0, plane.normal.x);
		}

		//From stackoverflow.com/questions/23472048/projecting-3d-points-to-2d-plane
		public static Vector3 GetDown(this Plane plane)
		{
			return new Vector3(-plane.normal.x * plane.normal.y, plane.normal.z * plane.normal.z - plane.normal.x * plane.normal.x, -plane.normal.z * plane.normal.y);
		}

		//From stackoverflow.com/questions/23472048/projecting-3d-points-to-2d-plane
		public static Vector3 GetLeft(this Plane plane)
		{
			return new Vector3(-plane.normal.z, 0, -plane.normal.x);
		}
		
		#endregion

		public static Plane Mirror(this Plane plane)
		{
			// Negating both normal and distance describes the same set of points, now facing the
			// other way.
			return new Plane(-plane.normal, -plane.distance);
		}

		public static Vector4 ToVector4(this Plane plane)
		{
			return plane.normal.ToVector4(plane.distance);
		}

		public static String ToStringSharp(this Plane plane)
		{
			return plane.ToVector4().ToString();
		}

		#region Symmetrical

		/// <summary>
		/// True when the planes match within threshold either as they are or with one of them
		/// flipped (normal and distance both negated).
		/// </summary>
		public static Boolean Symmetrical(this Plane plane, Plane other, Single threshold)
		{
			return plane.normal.Aproximates(other.normal, threshold) && plane.distance.Aproximates(other.distance, threshold) ||
					plane.normal.Aproximates(-other.normal, threshold) && plane.distance.Aproximates(-other.distance, threshold);
		}

		public static Boolean Symmetrical(this Plane plane, Plane other)
		{
			return plane.normal == other.normal && plane.distance == other.distance || plane.normal == -other.normal && plane.distance == -other.distance;
		}

		public static Plane[] RemoveSymmetrical(this Plane[] planes)
		{
			return RemoveSymmetrical(planes, 0);
		}

		/// <summary>
		/// Keeps a plane only if no later plane matches it, so of each matching group the last one
		/// survives. Example: [A, B, -A] gives [B, -A]. The result starts at full length and is
		/// trimmed to the kept count.
		/// </summary>
		public static Plane[] RemoveSymmetrical(this Plane[] planes, Single threshold)
		{
			Plane[] result = new Plane[planes.Length];
			Int32 resultCount = 0;

			for (int i = 0; i < planes.Length; ++i)
			{
				var plane = planes[i];

				Boolean unique = true;

				for (int j = i + 1; j < planes.Length; ++j)
				{
					if (plane.Symmetrical(planes[j], threshold) == true)
					{
						unique = false;

						break;
					}
				}

				if (unique == true)
					result[resultCount++] = plane;
			}

			Array.Resize(ref result, resultCount);

			return result;
		}

		#endregion
	}
}
