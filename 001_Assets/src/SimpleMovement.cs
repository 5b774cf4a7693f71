/*
 * Draws one board movement as a quad raised above the path from the origin hex to the destination
 * hex, and rebuilds that mesh every frame in Update. The arc's shape goes into vertex attributes:
 * colour red is fill progress, green is the movement type, the tangent holds the midpoint and half
 * the distance, and the normals point along the path. Init should run first, because it creates
 * the optional formation widget. While that widget exists, Update also moves Locator along a
 * circular arc above the straight path.
 */
using System;
using Assets.Code.Components.Interface;
using Prosper.Board;
using Starborne.Commons.Events;
using UnityEngine;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class SimpleMovement : ViewElement
{
	/// <summary>
	/// Arc height is lerped from _minHeight to _maxHeight by distance / _distance, so 500 units
	/// gives about 25.1 and 10 units about 0.70.
	/// </summary>
	private static float _minHeight = 0.2f;
	private static float _maxHeight = 50f;
	private static float _distance = 1000;

	/// <summary>
	/// Shared buffer that every CreateArcMesh call overwrites before assigning it to the new mesh.
	/// </summary>
	private static readonly Vector3[] _vertices  = new[] { Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero };
	private static readonly Vector2[] _uvs       = new[] { Vector2.zero, Vector2.up, Vector2.right, Vector2.one };
	/// <summary>
	/// Vertices 0 and 1 share the origin position and 2 and 3 the destination, so the corners
	/// differ only by UV and normal.
	/// </summary>
	private static readonly int[]     _triangles = new[] { 0, 1, 2, 1, 2, 3 };

	public ChildViewElement FormationWidgetConfig;
	private AViewElement    _formationWidget;

	public MovementEvent Movement;

	public Transform Locator;
	public Transform TargetVisuals;

	internal MeshFilter MeshFilter => _meshFilter ?? (_meshFilter = GetComponent<MeshFilter>());
	private MeshFilter _meshFilter;

	private int _countdown;
	private int _updateInterval = 10;

	public void Init()
	{
		// PopulateChildViewElement can give null, so Show and the Locator update in Update are
		// both guarded.
		if (FormationWidgetConfig.Use)
		{
			_formationWidget = PopulateChildViewElement(FormationWidgetConfig);
			if (_formationWidget != null)
			{
				_formationWidget.Show();
			}
		}

		UpdateTargetVisuals();
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		if (_formationWidget != null)
		{
			Destroy(_formationWidget.gameObject);
		}
	}

	private void UpdateMesh()
	{
		// The previous mesh is destroyed before a new one is built, because a fresh mesh is
		// created every frame.
		Destroy(MeshFilter.sharedMesh);

		// Only movements owned by the local player show progress; any other owner gets fill 0.
		var mesh = CreateArcMesh((int)Movement.Type, Movement.From, Movement.To, Movement.GetOwner() == Prosper.Player.Me ? (float)Movement.Progress : 0);
		if (Application.isPlaying)
		{
			MeshFilter.mesh = mesh;
		}
		else
		{
			MeshFilter.sharedMesh = mesh;
		}
	}

	public void UpdateTargetVisuals()
	{
		// The target marker is shown, at the destination hex, only while that cell is empty.
		var targetEmpty = Cell.At(Movement.To).IsEmpty;
		TargetVisuals.gameObject.SetActive(targetEmpty);
		if (targetEmpty)
		{
			TargetVisuals.position = Movement.To.ToVector3();
		}
	}

	public override void Update()
	{
		_countdown = (_countdown + 1) % _updateInterval;

		UpdateMesh();
		if (_formationWidget != null)
		{
			Locator.position = LocatorPosition(Movement);
		}
	}

	public static Mesh CreateArcMesh(int type, Prosper.HexIndex from, Prosper.HexIndex to, float fill)
	{
		var mesh = new Mesh();

		var p0 = from.ToVector3();
		var p2 = to.ToVector3();

		var distance = Vector3.Distance(p0, p2);
		var height   = Mathf.Lerp(_minHeight, _maxHeight, Mathf.Clamp01(distance / _distance));
		// The height is capped at half the span, so the arc never rises more than half the
		// distance between the hexes.
		height = Mathf.Min(distance * 0.5f, height);
		var up = Vector3.up * height;
		var diff = (p2 - p0);
		var normal = diff.normalized;
		_vertices[0] = p0 + up;
		_vertices[1] = p0 + up;
		_vertices[2] = p2 + up;
		_vertices[3] = p2 + up;
		var normals = new[] { -normal, -normal, normal, normal };
		var bounds = new Bounds();
		bounds.Encapsulate(p0);
		bounds.Encapsulate(p0 + up);
		bounds.Encapsulate(p2);
		bounds.Encapsulate(p2 + up);

		mesh.vertices = _vertices;
		mesh.uv = _uvs;
		var colors = new Color[_vertices.Length];
		var tangents = new Vector4[_vertices.Length];
		var lerp = Vector3.Lerp(p0, p2, 0.5f);
		var tangent = new Vector4(lerp.x, 0, lerp.z, distance * 0.5f);
		// Type is scaled by 0.01, so type 3 gives green 0.03.
		var color = new Color(fill, type * 0.01f, 0, 0);
		for (int i = 0; i < _vertices.Length; i++)
		{
			colors[i] = color;
			tangents[i] = tangent;
		}
		mesh.colors = colors;
		mesh.normals = normals;
		mesh.tangents = tangents;
		mesh.triangles = _triangles;
		mesh.bounds = bounds;

		return mesh;
	}

	private Vector3 LocatorPosition(MovementEvent movement)
	{
		var p0 = Movement.From.ToVector3();
		var p1 = Movement.To.ToVector3();

		var distance = Vector3.Distance(p0, p1);
		var height = Mathf.Lerp(_minHeight, _maxHeight, Mathf.Clamp01(distance / _distance));
		height = Mathf.Min(distance * 0.5f, height);
		var center = Vector3.Lerp(p0, p1, 0.5f);
		var clentre = distance * 0.5f;
		// This is the radius of the circle through both endpoints with its apex at height h: r =
		// c²/(2h) + h/2. For a distance of 100, c = 50, h ≈ 5.18 and r ≈ 243.9, which puts the
		// centre about 238.7 below the midpoint.
		var radius = (clentre * clentre) / (2 * height) + height * 0.500f;
		center.y += height - radius;
		var seg = Vector3.Lerp(p0, p1, (float)movement.Progress);
		// Progress 0.5 gives seg at the midpoint, projection 238.7 and root 243.9, so the result
		// is −5.18. Moving down by that amount lifts the locator to the apex.
		var sou = IntersectRaySphere(seg, Vector3.down, center, radius);
		return seg + Vector3.down * sou;
	}

	/// <summary>
	/// Returns the signed distance along rayDirection to the near hit, assuming rayDirection is
	/// unit length. A negative value means the hit lies behind the origin; -1 is returned on a miss
	/// or NaN.
	/// </summary>
	public static float IntersectRaySphere(Vector3 rayOrigin, Vector3 rayDirection, Vector3 sphereCenter, float sphereRadius)
	{
		Vector3 diff = sphereCenter - rayOrigin;
		float distanceToRay = diff.magnitude;
		float projection = Vector3.Dot(diff, rayDirection);

		// Radius squared minus the squared perpendicular distance gives the squared half-chord.
		float squaredDistance = (sphereRadius * sphereRadius) - (((distanceToRay * distanceToRay) - (projection * projection)));

		if (squaredDistance < 0)
		{
			// No interfereerence
			return -1.0f;
		}

		float distance = projection - Mathf.Sqrt(squaredDistance);

		return Single.IsNaN(distance) ? -1.0f : distance;
	}
}
