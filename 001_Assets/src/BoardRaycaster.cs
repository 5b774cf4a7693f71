using System;
using System.Collections.Generic;
using System.Linq;
using Prosper;
using DravaRix.UnityExtensions;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Handles Raycasting for the Board and detects Pointer events that occur on the board.
/// </summary>
[AddComponentMenu("Event/Board Raycaster")]
public class BoardRaycaster : BaseRaycaster {
	public static bool IsOverUI = false;
	public static event Action OnEnterUi, OnExitUi;
	private bool _wasOverUi = false;

	/// <summary>
	/// Unity's built-in UI layer index.
	/// </summary>
	const int _uiLayerIndex = 5;

	[Sirenix.OdinInspector.ShowInInspector]
	public bool OverUi { get { return IsOverUI; } }

	/// <summary>
	/// Gets whether the Board Raycaster is Blocked or not.
	/// </summary>
	/// <value><c>true</c> if blocked; otherwise, <c>false</c>.</value>
	public static bool Blocked { get; set; }

	/// <summary>
	/// Gets a value indicating whether the Pointer is pointing at the map.
	/// </summary>
	/// <value><c>true</c> if pointing at map; otherwise, <c>false</c>.</value>
	public static bool PointingAtMap { get; private set; }

	public static Vector3 PointerPosition { get; private set; }
	public static HexIndex PointerHexIndex { get; private set; }
	public static Prosper.Board.Cell PointerCell { get; private set; }

	Plane _board = new Plane(Vector3.up, 0);

	public override Camera eventCamera { get { return RtsCamera.Instance.MainCam; } }

	public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList) {
		// With no camera or while Blocked, the pointer statics keep the values from the last
		// raycast.
		if(!RtsCamera.Instance.MainCam || Blocked) return;

		// The first hovered object decides: if it is on the UI layer, the board yields the hit and
		// the pointer statics keep their last values.
		if(eventData.hovered != null) {			//only if we are over the game canvas
			GameObject go = eventData.hovered.FirstOrDefault();
			if(go != null && go.layer == _uiLayerIndex) {
				IsOverUI = true;
				// Edge-triggered, so OnEnterUi and OnExitUi fire once per crossing and not every
				// frame.
				if (!_wasOverUi)
				{
					if (OnEnterUi != null) OnEnterUi();
				}
				_wasOverUi = true;
				return;
			}
		}
		IsOverUI = false;
		if (_wasOverUi)
		{
			if (OnExitUi != null) OnExitUi();
		}
		_wasOverUi = false;
		var screenBounds = new Rect(0, 0, Screen.width, Screen.height);
		// Input.mousePosition guards against the cursor leaving the window, where ScreenPointToRay
		// would still hit the plane.
		var mouseOverScreen = screenBounds.Contains(Input.mousePosition);

		var ray = RtsCamera.Instance.MainCam.ScreenPointToRay(eventData.position);
		float dist;
		if(mouseOverScreen && _board.Raycast(ray, out dist)) {
			resultAppendList.Add(new RaycastResult() {
				gameObject = gameObject,
				module = this,
				distance = dist,
				index = 0,
			});

			// The hit on the y=0 plane is flattened before hex lookup.
			PointerPosition = (ray.origin + ray.direction * dist).Flatten();
			PointerHexIndex = _XHexIndex.ToHexIndex(PointerPosition);
			// PointerCell is left unchanged on a miss, so it can be stale while PointerHexIndex is
			// Unknown.
			PointerCell = Prosper.Board.Cell.AtOrNear(PointerHexIndex);
			// Hexes with Length above 350 fall outside the playable map.
			PointingAtMap = PointerHexIndex != HexIndex.Unknown && PointerHexIndex.Length <= 350;
		}
		else {
			PointerPosition = new Vector3(float.NaN, float.NaN, float.NaN);
			PointerHexIndex = HexIndex.Unknown;
			PointingAtMap = false;
		}
	}
}
