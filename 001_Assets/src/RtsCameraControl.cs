/*
 * Drives an RtsCamera from input: the public input methods only record flags and axis values, and
 * Update consumes them each frame in a fixed order (edge move, rotate, tilt, zoom, cursor refresh,
 * pan), clearing most of them once used. Panning moves the look-at point by the cursor's
 * world-space delta since the last LateUpdate sample. On release, a DOTween tween decays the
 * resulting inertia speed to zero. Zooming can also switch to the nearest accessible display
 * layer. The GoTo methods recentre the camera on positions, hexes, empires and stations, and
 * photographic mode suspends Update entirely while it swaps the distance limits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Prosper;
using Prosper.Board;
using Prosper.Commons.Managers;
using Prosper.Entities.Alliances;
using Prosper.Entities.Stations;
using Prosper.GamePieces.Structures;
using TeamUtility.IO;
using UnityEngine;
using UnityEngine.EventSystems;

[AddComponentMenu("Camera-Control/RtsCamera-Mouse")]
public class RtsCameraControl : SingletonMonoBehaviour<RtsCameraControl> {
	#region Global Settings Configuration
	[Header("Input Context")]
	public Assets.Code.Components.Interface.InputControl.InputContext InputContext;
	
	public bool AllowRotate;
	public float RotateSpeedMouse;
	public float RotateSpeed;

	[Space(10)]
	public bool AllowZoom;
	[Tooltip("Interpolation between ZoomSpeedClose and ZoomSpeedFar, based on zoom")]
	public AnimationCurve ZoomSpeedCurve = AnimationCurve.Linear(0, 0, 1, 1);
	public float ZoomSpeedClose;
	public float ZoomSpeedFar;
	public float ZoomPanToCursor; // strength of camera motion towards cursor when you zoom in/out
	public bool AllowAutomaticLayerSelection = false;	// Switch between board and strategic layer on zoom
	/// <summary>
	/// Serves as both the maximum distance and the current distance while photographic mode is on.
	/// </summary>
	public float PhotographicDistance;

	[Space(10f)]
	public bool AllowTilt;
	public float TiltSpeedMouse;
	public float TiltSpeed;

	[Space(10)]
	public bool DisableScreenEdgeMoveInEditor = false;
	public bool AllowScreenEdgeMove = false;
	public int ScreenEdgeBorderWidth;
	[Tooltip("Interpolation between MoveSpeedClose and MoveSpeedFar, based on zoom")]
	public AnimationCurve MoveSpeedCurve = AnimationCurve.Linear(0, 0, 1, 1);
	public float MoveSpeedClose;
	public float MoveSpeedFar;

	[Space(10)]
	public bool AllowPan;
	public bool LookAtMapConstrain = false;
	[Tooltip("Intertia DurationInSeconds on PanStop(), in s.")]
	public float PanInertiaDuration;
	/// <summary>
	/// Start fills this with _panInertiaFrameSmoothing look-at samples, and ProcessPan enqueues one
	/// and dequeues one every frame, so Peek returns the look-at from five frames earlier.
	/// </summary>
	private readonly Queue<Vector3> _panInertiaOrigins = new Queue<Vector3>();

	#endregion



	#region Window Settings
	/// <summary>
	/// Evaluates ZoomSpeedCurve at the camera's NormalizedDistance and uses the result as the Lerp
	/// factor, clamped to 0..1. With the default linear curve, NormalizedDistance 0.5,
	/// ZoomSpeedClose 2 and ZoomSpeedFar 10 give 6.
	/// </summary>
	public float ZoomSpeed {
		get { return Mathf.Lerp(ZoomSpeedClose, ZoomSpeedFar, ZoomSpeedCurve.Evaluate(RtsCamera.NormalizedDistance)); }
	}

	/// <summary>
	/// Same scheme as ZoomSpeed, using MoveSpeedCurve; the result is in world units per second for
	/// EdgeMove.
	/// </summary>
	public float ScreenEdgeMoveSpeed {
		get { return Mathf.Lerp(MoveSpeedClose, MoveSpeedFar, MoveSpeedCurve.Evaluate(RtsCamera.NormalizedDistance));	}
	}
	#endregion

	#region Properties
	private RtsCamera _rtsCamera;
	public RtsCamera RtsCamera	{
		// Looks up the RtsCamera on this GameObject on first access and caches it.
		get { return _rtsCamera ?? (_rtsCamera = gameObject.GetComponent<RtsCamera>()); }
	}
	#endregion


	#region Fields
	/// <summary>
	/// Set by StartPan and cleared by StopPan; while true, rotation, tilt and edge movement are
	/// skipped.
	/// </summary>
	private bool _isPanning;
	
	/// <summary>
	/// Sampled after all movement in LateUpdate and again in StartPan, so ProcessPan measures only
	/// the cursor's motion since the previous frame.
	/// </summary>
	private Vector3 _prevCursorPosition;

	/** Number of frames the Cursor information is cached to calculate the Pan Inertia on Mouse/Touch release. */
	private const int _panInertiaFrameSmoothing = 5;
	private Vector3 _panInertiaDirection;
	/// <summary>
	/// Speed in world units per second; StopPan tweens it to zero over PanInertiaDuration.
	/// </summary>
	private float _panInertiaMagnitude;
	private Tween _intertiaTween;

	private bool _isInPhotographicMode = false;
	/// <summary>
	/// Holds the MaxDistance to restore when photographic mode ends.
	/// </summary>
	private float _prevMaxDistance = 0;
	#endregion

	protected void Start() {
		InputContext.TriggerAssignContext();
		
		// Create a Pan InertiaFrameSmoothing of LookAt Origins, N frames in the past.
		// This is required because we are calculating a delayed InertiaOrigin (N frames) and a realtime InertiaDestination.
		for (var i=0; i<_panInertiaFrameSmoothing; i++) { _panInertiaOrigins.Enqueue(RtsCamera.LookAt); }
	}

	/// <summary>
	/// The last look-at that passed the map limit check in ProcessPan; it is restored when a new
	/// look-at fails that check.
	/// </summary>
	private Prosper.HexIndex _lastValidLookAt;
	
	#region Regular Update
	/// <summary>
	/// Reference time for GetLayerFromZoom: while fewer than LayerFromZoomTimeRequirement seconds
	/// have passed since it, the current layer is kept and the stamp moves forward.
	/// </summary>
	private float _timeSinceLastScroll = 0;
	
	protected void Update() {
        if (_isInPhotographicMode) return;
		// Edge scrolling waits while panning or while a rotate or tilt modifier is armed, and it
		// stays off in the editor when DisableScreenEdgeMoveInEditor is set.
		if (AllowScreenEdgeMove && (!DisableScreenEdgeMoveInEditor || !Application.isEditor) && !_isPanning && !_rotModifier && !_tiltModifier) {
			EdgeMove();
		}

		if (AllowRotate) ProcessRotate();
		if (AllowTilt) ProcessTilt();
		if (AllowZoom) { ProcessZoom(); }

		// Refreshed after rotate, tilt and zoom have changed the camera, so ProcessPan reads the
		// cursor position for this frame's pose.
		RtsCamera.UpdateCursor();

		if (AllowPan) { ProcessPan(); }
	}
	#endregion

	#region LateUpdate
	public void LateUpdate() {
		RtsCamera.UpdateCursor();
		// The next frame's ProcessPan subtracts the fresh cursor position from this sample.
		_prevCursorPosition = RtsCamera.CursorWorldPosition;
	}
	#endregion
	#region Public Interface
	public void OnApplicationFocus(bool focusStatus) {
		ResetInertia();
		StopPan();
	}
	
	public void ResetInertia() {
		// Zeroing the direction halts drift in ProcessPan even if a magnitude tween keeps running.
		DOTween.Kill(gameObject);
		_panInertiaDirection = Vector3.zero;
		_panInertiaMagnitude = 0;
    }

    /// <summary>
    /// Enabling saves MaxDistance, lifts the limits and centres on hex zero. Disabling restores
    /// only MaxDistance and the limits, so position, distance and look-at stay as they are.
    /// Enabling twice in a row saves PhotographicDistance as the value to restore.
    /// </summary>
    public void TogglePhotographicMode(bool active)
    {
        _isInPhotographicMode = active;
        if (active)
        {
            _prevMaxDistance = RtsCamera.MaxDistance;
            RtsCamera.MaxDistance = PhotographicDistance;
            RtsCamera.UseLimits = false;
            RtsCamera.transform.position = Prosper.HexIndex.Zero.ToVector3();
            RtsCamera.Distance = PhotographicDistance;
            RtsCamera.LookAt = Prosper.HexIndex.Zero.ToVector3();
        }
        else
        {
            RtsCamera.MaxDistance = _prevMaxDistance;
            RtsCamera.UseLimits = true;
        }
    }
	#endregion
	
	#region Private Mechanics
	private void ProcessZoom() {	
		// Mouse zoom is applied once per input, scaled by ZoomSpeed but not by deltaTime, and then
		// cleared. A positive _zoom of 1 with ZoomSpeed 6 reduces Distance by 6.
		if (Mathf.Abs(_zoom) > 0.000001) {
			ResetInertia();
			RtsCamera.Distance -= _zoom * ZoomSpeed;

			// The cast truncates, so any ZoomPanToCursor strictly between -1 and 1 turns cursor
			// panning off.
			if ((int)ZoomPanToCursor != 0) {
				// slightly move look-at towards cursor position
				var isMaxDistReached = RtsCamera.Distance <= RtsCamera.MinDistance;
				var isMinDistReached = RtsCamera.Distance >= RtsCamera.MaxDistance;

				if (_zoom > 0 && isMaxDistReached) {}
				else if (_zoom < 0 && isMinDistReached) {}
				else {
					// The factor is signed, so zooming in moves the look-at toward the pointer and
					// zooming out moves it away. For example, ZoomPanToCursor 5, a frame of 0.02 s
					// and zooming in give a factor of 0.1, which moves the look-at 10% of the way
					// to the pointer.
					var targetLookAt = Vector3.LerpUnclamped(RtsCamera.LookAt, BoardRaycaster.PointerPosition, ZoomPanToCursor * Mathf.Sign(_zoom) * Time.deltaTime);
					RtsCamera.LookAt = targetLookAt;
				}
			}

			_zoom = 0;
		}

		// Key flags last only one frame, so a held key must set them every frame; each frame moves
		// the distance by ZoomSpeed per second.
		if (_zoomKeyOut) {
			RtsCamera.Distance += (ZoomSpeed) * Time.deltaTime; 
			_zoomKeyOut = false;
		}
		
		if (_zoomKeyIn) {
			RtsCamera.Distance -= (ZoomSpeed) * Time.deltaTime; 
			_zoomKeyIn = false;
		}

		if (AllowAutomaticLayerSelection) {
			var layerConfig = GetLayerFromZoom();
			// The layer changes only when the chosen config is a different object from the current
			// one.
			if (!ReferenceEquals(SingletonSerializedMonoBehaviour<Assets.Code.Components.Interface.DisplayStateManager>.Instance.CurrentLayerConfig, layerConfig)) {
				SingletonSerializedMonoBehaviour<Assets.Code.Components.Interface.DisplayStateManager>.Instance.ChangeLayer(layerConfig.LayerType);
			}
		}
	}

	private void ProcessTilt() {
		if (_isPanning) return;

		// An armed modifier stays set until a tilt larger than the threshold consumes it; a
		// positive mouse input lowers Tilt.
		if (_tiltModifier && Mathf.Abs(_tilt) > 0.001f) {
			ResetInertia();

			RtsCamera.Tilt -= _tilt * TiltSpeedMouse;
			_tilt = 0;

			_tiltModifier = false;
		}

		if (_tiltKeyZenith) {
			RtsCamera.Tilt += (TiltSpeed) * Time.deltaTime; 
			_tiltKeyZenith = false;
		}
		
		if (_tiltKeyNadir) {
			RtsCamera.Tilt -= (TiltSpeed) * Time.deltaTime; 
			_tiltKeyNadir = false;
		}
	}
	
	private void ProcessRotate() {
		if (_isPanning) return;
		
		// Mirrors ProcessTilt, except that a positive mouse input increases Rotation.
		if (_rotModifier && Mathf.Abs(_rot) > 0.001f) {
			ResetInertia();

			RtsCamera.Rotation += _rot * RotateSpeedMouse;
			_rot = 0;

			_rotModifier = false;
		}

		if (_rotKeyLeft) {
			RtsCamera.Rotation += (RotateSpeed) * Time.deltaTime; 
			_rotKeyLeft = false;
		}
		
		if (_rotKeyRight) {
			RtsCamera.Rotation -= (RotateSpeed) * Time.deltaTime; 
			_rotKeyRight = false;
		}
	}
	
	private void EdgeMove() {
		// A cursor within ScreenEdgeBorderWidth pixels of the top or bottom edge moves the camera
		// along the third axis, and one near the left or right edge moves it along the first. In a
		// corner both apply.
		if (InputManager.mousePosition.y > Screen.height - ScreenEdgeBorderWidth) {
			RtsCamera.AddToPosition(0, 0, ScreenEdgeMoveSpeed * Time.deltaTime);
		} else if (InputManager.mousePosition.y < ScreenEdgeBorderWidth) {
			RtsCamera.AddToPosition(0, 0,-1 * ScreenEdgeMoveSpeed * Time.deltaTime);
		}

		if (InputManager.mousePosition.x > Screen.width - ScreenEdgeBorderWidth) {
			RtsCamera.AddToPosition(ScreenEdgeMoveSpeed * Time.deltaTime, 0, 0);
		} else if (InputManager.mousePosition.x < ScreenEdgeBorderWidth) {
			RtsCamera.AddToPosition(-1 * ScreenEdgeMoveSpeed * Time.deltaTime, 0, 0);
		}
	}

	private void ProcessPan() {
		// Calculate Pan Inertia Origin (the oldest) and discard it after the calculations
		_panInertiaOrigins.Enqueue(RtsCamera.LookAt);

		if (_isPanning) { // Mouse
			// 1. Pan
			var _deltaFrameCameraTranslation = _prevCursorPosition - RtsCamera.CursorWorldPosition;
			var frameDestination = RtsCamera.LookAt + _deltaFrameCameraTranslation;
			
			// 2. Calculate Intertia
			_panInertiaDirection = (frameDestination - _panInertiaOrigins.Peek()).normalized;
			// Speed of this frame's move; for example, 0.1 units over 0.02 s gives 5 units per
			// second.
			_panInertiaMagnitude = (frameDestination - RtsCamera.LookAt).magnitude * 1 / Time.deltaTime;
			
			// 3. Apply translation
			RtsCamera.LookAt = frameDestination;
		}
		else { // Inertia
			// When no pan is active, the camera drifts along the stored direction; it stays still
			// once ResetInertia has zeroed the direction.
			RtsCamera.LookAt = RtsCamera.LookAt + _panInertiaDirection * _panInertiaMagnitude * Time.deltaTime;
		}
		
		_panInertiaOrigins.Dequeue();

		if (LookAtMapConstrain) {
	        var lookAt = RtsCamera.LookAt.ToHexIndex();
	        // A look-at whose hex Length exceeds 350 is rejected and the last accepted one is
	        // restored.
	        if (lookAt.Length > 350) {
	            RtsCamera.LookAt = _lastValidLookAt.ToVector3();
	        }
	        else {
	            _lastValidLookAt = lookAt;
	        }            
        }
	}

	private bool IsPointerBlocked() {
		return !Assets.Code.Components.UI.BoardEventHandler.HasInteraction;
	}

	private bool IsZoomBlocked() {
		return BoardRaycaster.IsOverUI;
	}
	#endregion

	#region Input Methods
	public void StartPan() {
		// A blocked pointer cancels the pan, and the inertia is left untouched.
		if (IsPointerBlocked()) {
			_isPanning = false;
			return;
		}

		_isPanning = true;
		// Seeding the sample here prevents the first pan frame from using a cursor position from
		// before the press.
		_prevCursorPosition = RtsCamera.CursorWorldPosition;
		ResetInertia();
	}

	public void StopPan() {
		_isPanning = false;
		
		// The old tween is killed first so only one tween writes _panInertiaMagnitude; the
		// direction is kept, so the camera coasts and slows down.
		_intertiaTween.Kill();
		_intertiaTween = DOTween.To(
			() => _panInertiaMagnitude, // Getter
			x => _panInertiaMagnitude = x, // Setter
			0,
			PanInertiaDuration); // duration
	}
	#endregion

	#region GoToPosition Methods
	/// <summary>
	/// Pull up camera to center on the CapitalStation of an empire
	/// </summary>
	/// <param name="empire"></param>
	public void GoToEmpire(Prosper.Entities.Empires.Empire empire) {
		// A missing capital throws instead of returning silently, unlike the other GoTo methods.
		if (empire.Capital == null) throw new NullReferenceException("given Empire has no Capital");
		GoToStation(empire.Capital.Id);
	}

	/// <summary>
	/// Pull up the ActiveCamera to center on HexIndex Q and R
	/// </summary>
	public void GoToHex(Prosper.HexIndex hex) {
		GoToPosition(hex.ToVector3());
	}


	/// <summary>
	/// Teleports the active camera to target position
	/// </summary>
	public void GoToPosition(Vector3 pos) {
		RtsCamera.LookAt = pos;
		ResetInertia();
	}

    public void GoToMyStationNumber(int stationIndex)
    {
        var empire = Prosper.EmpireManager.RuledBy(Prosper.Player.Me);
        if (empire == null) return;
        // The capital sorts first with key 0, and the other stations follow in ascending Id, so
        // index 0 is the capital when there is one.
        var stations = empire.Stations.OrderBy(x => x.IsCapital ? 0 : x.Id).ToList();
        if (stationIndex >= stations.Count)
        {
            UnityEngine.Debug.LogWarning("no station at index!");
            return;
        }
        var station = stations[stationIndex];
        GoToStation(station.Id);
    }

    public void GoToStation(Prosper.Entities.Stations.Station station) {
		if (station == null) return;
		// Distance grows with station level and never goes below 1.25 or MinDistance. Level 3
		// gives 6.6, and level 0 gives 1.25.
		var normalizedStationDistanceFactor = Math.Max(1.25f, station.Level * 2.2f);
		var distance = Math.Max(RtsCamera.Instance.MinDistance, normalizedStationDistanceFactor);
		GoToPosition(station.Position.ToVector3());
		RtsCamera.Distance = distance;
		RtsCamera.Rotation = 0;
	}
	
	/// <summary>
	/// This overload switches to the board layer and takes that layer's zoom, and it does not reset
	/// Rotation.
	/// </summary>
	public void GoToStation(int stationId) {
		var station = StationManager.WithId(stationId);

		// if no station found, do nothing
		if (station == null) return;
		
		RtsCamera.LookAt = station.Position.ToVector3();
		SingletonSerializedMonoBehaviour<Assets.Code.Components.Interface.DisplayStateManager>.Instance.ChangeLayer(Assets.Code.Components.Interface.DisplayLayerType.BoardLayer);
		// Runs after ChangeLayer because it reads the ZoomStep of CurrentLayerConfig.
		SetZoomFromLayer();
		ResetInertia();
	}

	#endregion

	public float LayerFromZoomTimeRequirement = 0.3f;	// How long player should zoom something before lifting Layers from Zoom
	/// <summary>
	/// Picks the usable, accessible layer whose ZoomStep is nearest NormalizedDistance, starting
	/// from the current layer, so ties keep the current one. For example, at 0.4 with steps 0.2 and
	/// 0.7, the 0.2 layer wins by 0.2 against 0.3.
	/// </summary>
	public Assets.Code.Components.Interface.LayerConfig GetLayerFromZoom() {

		if (Time.time - _timeSinceLastScroll < LayerFromZoomTimeRequirement) {
			_timeSinceLastScroll = Time.time;
			return SingletonSerializedMonoBehaviour<Assets.Code.Components.Interface.DisplayStateManager>.Instance.CurrentLayerConfig;
		}

		var normalizedDistance = SingletonMonoBehaviour<RtsCamera>.Instance.NormalizedDistance;
		var bestLayerConfig = SingletonSerializedMonoBehaviour<Assets.Code.Components.Interface.DisplayStateManager>.Instance.CurrentLayerConfig;
		foreach (var layerConfig in SingletonSerializedMonoBehaviour<Assets.Code.Components.Interface.DisplayStateManager>.Instance.LayerConfigs) {
			if (!layerConfig.UseLayer || !layerConfig.Accessible)
				continue;
			// Lazy distance check
			bestLayerConfig = Mathf.Abs(normalizedDistance - layerConfig.ZoomStep) < Mathf.Abs(normalizedDistance - bestLayerConfig.ZoomStep) ?
				layerConfig : bestLayerConfig;
		}

		return bestLayerConfig;
	}

	/// <summary>
	/// Sets a value between min and max distance
	/// </summary>
	/// <param name="normalizedDistance"></param>
	public void SetZoom(float normalizedDistance) {
		// Mathf.Lerp clamps its factor, so inputs below 0 or above 1 yield MinDistance or
		// MaxDistance.
		RtsCamera.Distance = Mathf.Lerp(RtsCamera.MinDistance, RtsCamera.MaxDistance, normalizedDistance);
	}

	private float GetZoomFromLayer() {
		var zoomStep = SingletonSerializedMonoBehaviour<Assets.Code.Components.Interface.DisplayStateManager>.Instance.CurrentLayerConfig.ZoomStep;
		return Mathf.Lerp(RtsCamera.MinDistance, RtsCamera.MaxDistance, zoomStep);
	}

	public void SetZoomFromLayer(float zoomOffset = 0) {
		// The offset is in world distance and is added after the interpolation, so it can go
		// beyond the min/max range.
		RtsCamera.Distance = GetZoomFromLayer() + zoomOffset;
	}


	#region Input Methods

	/// <summary>
	/// Input state written by the public methods below and consumed and cleared by the Process
	/// methods in Update.
	/// </summary>
	private bool _rotModifier = false;
	private float _rot = 0;
	private bool _rotKeyLeft = false;
	private bool _rotKeyRight = false;

	private bool _tiltModifier = false;
	private float _tilt = 0;
	private bool _tiltKeyZenith = false;
	private bool _tiltKeyNadir = false;

	private float _zoom = 0;
	private bool _zoomKeyOut = false;
	private bool _zoomKeyIn = false;

	public void RotationModifier() {
		if (!IsPointerBlocked()) _rotModifier = true;
	}

	/// <summary>
	/// A blocked pointer drops the input; otherwise the value stays stored until a frame with the
	/// modifier armed consumes it.
	/// </summary>
	public void MouseRotation(float input) {
		if (IsPointerBlocked()) return;

		Rotation(input);
	}
	
	public void Rotation(float input) {
		_rot = input;
	}

	public void RotationLeft() {
		_rotKeyLeft = true;;
	}
	public void RotationRight() {
		_rotKeyRight = true;;
	}


	public void TiltModifier() {
		if (!IsPointerBlocked()) _tiltModifier = true;
	}
	
	public void MouseTilt(float input) {
		if (IsPointerBlocked()) return;

		Tilt(input);
	}

	public void Tilt(float input) {
		_tilt = input;
	}

	public void TiltZenith() {
		_tiltKeyZenith = true;
	}
	
	public void TiltNadir() {
		_tiltKeyNadir = true;
	}


	/// <summary>
	/// Zoom is blocked only over UI, which is a different check from the pointer block used for
	/// rotation and tilt.
	/// </summary>
	public void MouseZoom(float input) {
		if (IsZoomBlocked()) return;

		Zoom(input);
	}
	
	public void Zoom(float input) {
		_zoom = input;
	}

	/// <summary>
	/// ZoomUp increases Distance and ZoomDown decreases it.
	/// </summary>
	public void ZoomUp() {
		_zoomKeyOut = true;
	}
	
	public void ZoomDown() {
		_zoomKeyIn = true;
	}
	#endregion
}
