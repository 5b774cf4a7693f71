/*
 * Drives an RTS-style camera from desired values that callers set: a look-at point kept on y = 0,
 * a distance, a rotation and a tilt. Each LateUpdate it adds the movement accumulated through
 * AddToPosition, turned by the current yaw. It then clamps the values and either smooths or snaps
 * the working copies. UpdateCamera places the transform, updates the cursor's hit on the ground
 * plane and measures the zoom speed. Finally it raises OnCameraUpdated, so subscribers see the
 * final transform for that frame.
 */
using System;
using UnityEngine;

[AddComponentMenu("Camera-Control/RtsCamera")]
[RequireComponent(typeof(RtsCameraControl))]
public class RtsCamera : SingletonMonoBehaviour<RtsCamera> {
    [Header("Target Values")]
    [Tooltip("Desired lookat position")]
    [HideInNormalInspector]
    public Vector3 LookAtValue;
    [Tooltip("Desired distance (units, ie Meters)")]
    public float Distance;
    [Tooltip("Desired rotation (degrees)")]
    public float Rotation;
    [Tooltip("Desired tilt (degrees)")]
    public float Tilt;
    [HideInInspector]
    public Vector3 CursorWorldPosition;

    public Vector3 LookAt {
        get { return LookAtValue; }
        // Every assignment forces y to 0, so the look-at point always lies on the ground plane.
        set {
            LookAtValue = value;
            LookAtValue.y = 0;
        }
    }

    public Vector3 GroundPosition {
        get {
            // Reads from the singleton's MainCam, not from this instance's transform, and drops
            // the height.
            var ret = RtsCamera.Instance.MainCam.transform.position;
            ret.y = 0;
            return ret;
        }
    }

    public float NormalizedDistance { get {
        // Maps Distance to 0..1 between the limits; for example, limits 10 and 50 with a distance
        // of 20 give 0.25.
        return Mathf.InverseLerp(MinDistance, MaxDistance, Distance);
    } }

    [Header("Smoothing")]
    [Tooltip("Should the camera \"slide\" between positions and targets?")]
    public bool Smoothing;
    [Tooltip("How \"smooth\" should the camera moves be?  Note: Smaller numbers are smoother")]
    public float MoveDampening;
    [Tooltip("How \"smooth\" should the camera zooms be?  Note: Smaller numbers are smoother")]
    public float ZoomDampening;
    [Tooltip("How \"smooth\" should the camera rotations be?  Note: Smaller numbers are smoother")]
    public float RotationDampening;
    [Tooltip("How \"smooth\" should the camera tilts be?  Note: Smaller numbers are smoother")]
    public float TiltDampening;

    [Header("Limits")]
    public bool UseLimits;
    [Tooltip("Minimum x,y,z world position for camera target")]
    public Vector3 MinBounds;
    [Tooltip("Maximum x,y,z world position for camera target")]
    public Vector3 MaxBounds;
    [Tooltip("Minimum distance of camera from target")]
    public float MinDistance;
    [Tooltip("Maximum distance of camera from target")]
    public float MaxDistance;

    float _currDistance;
    float _currRotation;
    float _currTilt;
    Vector3 _moveVector;
    Vector3 _target;

    public float ZoomAcceleration { get; private set; }

    public event Action OnCameraUpdated;

    Plane _groundPlane = new Plane(Vector3.up, Vector3.zero);

    public RadialBlur RadialBlur;
    float _prevDistance;

    public Camera MainCam;

    float _rotVelocity;
    float _distanceVelocity;
    float _tiltVelocity;
    Vector3 _moveVelocity;

    [Tooltip("Minimum tilt (degrees)")]
    public float MinTilt;
    [Tooltip("Maximum tilt (degrees)")]
    public float MaxTilt;

    [Space(10)]
    [Space(10)]
    public bool ShowDebugCameraTarget;

    protected void Start()
    {
        // Seeding _prevDistance here means the first frame reports no zoom speed.
        _currDistance = _prevDistance = Distance;
        _currRotation = Rotation;
        _currTilt = Tilt;

        ForceTarget();
    }

    protected void LateUpdate()
    {
        _moveVector.y = 0;
        // Movement is relative to the camera's yaw. With Rotation 90, a move of (0,0,1) becomes
        // (1,0,0) in world space.
        LookAt += Quaternion.Euler(0, Rotation, 0) * _moveVector;

        Tilt = Mathf.Clamp(Tilt, MinTilt, MaxTilt);
        Distance = Mathf.Clamp(Distance, MinDistance, MaxDistance);

        if (UseLimits)
        {
            // This goes through the LookAt setter, so y ends at 0 whatever MinBounds.y and
            // MaxBounds.y hold.
            LookAt = new Vector3(Mathf.Clamp(LookAt.x, MinBounds.x, MaxBounds.x),
                Mathf.Clamp(LookAt.y, MinBounds.y, MaxBounds.y),
                Mathf.Clamp(LookAt.z, MinBounds.z, MaxBounds.z));
        }

        if (Smoothing)
        {
            _currDistance = Mathf.SmoothDamp(_currDistance, Distance, ref _distanceVelocity, ZoomDampening);
            // The % 360 keeps the working angles within (-360, 360); SmoothDampAngle takes the
            // shortest way round.
            _currRotation = Mathf.SmoothDampAngle(_currRotation, Rotation, ref _rotVelocity, RotationDampening) % 360;
            _currTilt = Mathf.SmoothDamp(_currTilt, Tilt, ref _tiltVelocity, TiltDampening) % 360;
            _target = Vector3.SmoothDamp(_target, LookAt, ref _moveVelocity, MoveDampening);
        }
        else
        {
            _currDistance = Distance;
            _currRotation = Rotation % 360;
            _currTilt = Tilt % 360;
            // Without smoothing, the working target is snapped to LookAt every frame.
            ForceTarget();
        }

        // Cleared after use, so AddToPosition input applies to one frame only.
        _moveVector = Vector3.zero;

        UpdateCamera();

        if(OnCameraUpdated != null)
            OnCameraUpdated();
    }

    protected void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(_target, .1f);
        Gizmos.color = Color.green;
        Gizmos.DrawSphere(LookAt, .1f);
        Gizmos.DrawLine(LookAt, transform.position);

        Gizmos.color = Color.white;
        Gizmos.DrawLine(BoardRaycaster.PointerPosition, transform.position);
    }

    public void ForceTarget()
    {
        _target = LookAt;
    }

    /// <summary>
    /// Without snap, the working target keeps sliding toward the new point when Smoothing is on.
    /// </summary>
    public void JumpTo(Vector3 toPosition, bool snap = false)
    {
        LookAt = toPosition;
        if (snap)
        {
            ForceTarget();
        }
    }

    public void JumpTo(Transform toTransform, bool snap = false)
    {
        JumpTo(toTransform.position, snap);
    }

    public void JumpTo(GameObject toGameObject, bool snap = false)
    {
        JumpTo(toGameObject.transform.position, snap);
    }

    public void AddToPosition(float dx, float dy, float dz)
    {
        // Calls add up within a frame; dy has no effect because LateUpdate zeroes y before
        // applying the vector.
        _moveVector += new Vector3(dx, dy, dz);
    }

    public void UpdateCursor()
    {
        var ray = MainCam.ScreenPointToRay(Input.mousePosition);
        float hit;
        // Intersects the mouse ray with the y = 0 plane; if the ray is parallel or points away,
        // CursorWorldPosition keeps its last value.
        if (_groundPlane.Raycast(ray, out hit))
        {
            CursorWorldPosition = ray.GetPoint(hit);
        }
    }

    void UpdateCamera()
    {
        ZoomAcceleration = Mathf.Abs(_prevDistance - _currDistance) * 1f / Time.deltaTime;

        if (RadialBlur) RadialBlur.RawAcceleration = ZoomAcceleration;

        // These checks throw before the transform is written, so a NaN never reaches the camera
        // pose.
        if (float.IsNaN(_currTilt)) throw new Exception("_currTilt is NaN");
        if (float.IsNaN(_currRotation)) throw new Exception("_currRotation is NaN");
        if (float.IsNaN(_currDistance)) throw new Exception("_currDistance is NaN");

        var rotation = Quaternion.Euler(_currTilt, _currRotation, 0);
        var distance = Vector3.back * _currDistance;
        // The camera sits behind the target along the rotated view. With a tilt of 90 and a
        // distance of 10, back (0,0,-1) turns into (0,1,0), which puts the camera 10 units
        // directly above the target, looking down.
        var position = _target + (rotation * distance);

        transform.rotation = rotation;
        transform.position = position;

        _prevDistance = _currDistance;

        // The cursor is refreshed after the move, so its ray uses this frame's camera pose.
        UpdateCursor();
    }
}
