/*
 * Orbits the camera around a target point. Input callbacks only store pending rotation, tilt and
 * zoom amounts. LateUpdate folds these into the desired angles and distance, clamps them, and then
 * either damps the current values toward the desired ones or snaps to them. It places the camera
 * by rotating a backward vector of the current distance and adding the target. It also passes the
 * per-frame zoom speed to the radial blur. Set is the way to jump without sliding, because it
 * writes the current and desired values together.
 */
using UnityEngine;
using Assets.Code.Components.Interface.InputControl;

public class OrbitCameraControl : SingletonMonoBehaviour<OrbitCameraControl>
{
    public Transform ObjectsTransform;

    private Camera _camera;

    /// <summary>
    /// Looks up the Camera component on this GameObject on first access and caches it in _camera.
    /// </summary>
    public Camera Camera
    {
        get
        {
            return _camera ?? (_camera = gameObject.GetComponent<Camera>());
        }
    }

    [Header("Input Context")]
    public InputContext InputContext;

    [Header("Smoothing")]
    [Tooltip("Should the camera \"slide\" between positions and targets?")]
    public bool Smoothing;
    [Tooltip("How \"smooth\" should the camera zooms be?  Note: Smaller numbers are smoother")]
    public float ZoomDampening;
    [Tooltip("How \"smooth\" should the camera rotations be?  Note: Smaller numbers are smoother")]
    public float RotationDampening;
    [Tooltip("How \"smooth\" should the camera tilts be?  Note: Smaller numbers are smoother")]
    public float TiltDampening;

    [Header("Parameters")]
    private Vector3 _target;
    [HideInInspector]
    public float RotationAngle;
    [HideInInspector]
    public float TiltAngle;
    [HideInInspector]
    public float Distance;

    public float ZoomAcceleration { get; private set; }

    public RadialBlur RadialBlur;
    public Renderer StarfieldRenderer;

    /// <summary>
    /// The _curr values are what the camera actually shows, and they trail the public desired
    /// values when Smoothing is on; _prevDistance and the velocities carry state between frames.
    /// </summary>
    float _currDistance;
    float _currRotationAngle;
    float _currTiltAngle;
    float _prevDistance;
    float _rotVelocity;
    float _distanceVelocity;
    float _tiltVelocity;

    public float ZoomSpeed = 5f;
    public float LateralSpeed = 2.4f;
    public float VerticalSpeed = 2.4f;

    public float VerticalMinLimit = -20f;
    public float VerticalMaxLimit = 80f;

    public float DistanceMin = .5f;
    public float DistanceMax = 15f;

    void Start()
    {
        // Starts level and unrotated at distance 5, with no smoothing lag on the first frame.
        Set(0f, 0f, 5f);
    }

    void LateUpdate()
    {
        Rotate(); //get degree of horizontal rotation
        Tilt(); //get degree of vertical rotation
        Zoom(); //min and max distance

        if (Smoothing)
        {
            _currRotationAngle = Mathf.SmoothDampAngle(_currRotationAngle, RotationAngle, ref _rotVelocity, RotationDampening);
            _currTiltAngle = Mathf.SmoothDamp(_currTiltAngle, TiltAngle, ref _tiltVelocity, TiltDampening);
            _currDistance = Mathf.SmoothDamp(_currDistance, Distance, ref _distanceVelocity, ZoomDampening);
        }
        else
        {
            Set(TiltAngle, RotationAngle, Distance);
        }

        // Reports the zoom speed in units per second, not an acceleration: a 0.1 distance change
        // in a 0.02 s frame gives 5.
        ZoomAcceleration = Mathf.Abs(_prevDistance - _currDistance) * 1f / Time.deltaTime;

        if (RadialBlur) RadialBlur.RawAcceleration = ZoomAcceleration;

        // Stored after the measurement so that the next frame compares against this frame's
        // distance.
        _prevDistance = _currDistance;
        // set camera rotation 
        Quaternion rotation = Quaternion.Euler(_currTiltAngle, _currRotationAngle, 0);

        // calculate position based on the new currDistance 
        Vector3 position = rotation * Vector3.back * _currDistance + _target;

        transform.rotation = rotation;
        transform.position = position;
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(_target, .1f);
        Gizmos.DrawLine(_target, transform.position);
    }

    public void Set(Quaternion rotation, float distance)
    {
        // eulerAngles.x comes back in 0..360, so a tilt of -10 arrives as 350; Tilt's ClampAngle
        // folds it back to -10 on the next frame.
        Set(rotation.eulerAngles.x, rotation.eulerAngles.y, distance);
    }

    public void Set(float tiltAngle, float rotationAngle, float distance)
    {
        _currTiltAngle = TiltAngle = tiltAngle;
        _currRotationAngle = RotationAngle = rotationAngle;
        _currDistance = Distance = distance;
    }

    bool _rotModifier;
    float _rot;

    /// <summary>
    /// The input and the modifier flag each persist across frames, and the rotation is applied only
    /// once both have been given; both are then cleared.
    /// </summary>
    void Rotate()
    {
        if (_rotModifier && Mathf.Abs(_rot) > .001f)
        {
            RotationAngle += _rot * LateralSpeed;
            _rot = 0f;
            _rotModifier = false;
        }
    }

    bool _tiltModifier;
    float _tilt;

    void Tilt()
    {
        if (_tiltModifier && Mathf.Abs(_tilt) > .001f)
        {
            // Subtracting means positive input lowers the tilt angle.
            TiltAngle -= _tilt * VerticalSpeed;
            _tilt = 0f;
            _tiltModifier = false;
        }
        // Clamped every frame, even without input, so angles written by Set are kept within the
        // limits as well.
        TiltAngle = ClampAngle(TiltAngle, VerticalMinLimit, VerticalMaxLimit);
    }

    float _zoom;

    void Zoom()
    {
        if (Mathf.Abs(_zoom) > 0.000001f)
        {
            // Positive input moves the camera closer. For example, Distance 5 with input 0.2 and
            // ZoomSpeed 5 becomes 4, and the result is then kept within [DistanceMin,
            // DistanceMax].
            Distance -= _zoom * ZoomSpeed;
            _zoom = 0f;
        }
        Distance = Mathf.Clamp(Distance, DistanceMin, DistanceMax);
    }

    /// <summary>
    /// Wraps the angle into about [-180, 180] before clamping. For example, 350 becomes -10, which
    /// lies inside [-20, 80]. C# % keeps the sign, so -400 becomes -40, while 540 becomes 180 and
    /// then clamps to 80.
    /// </summary>
    public static float ClampAngle(float angle, float min, float max)
    {
        angle %= 360;
        if (angle > 180f) angle -= 360f;
        else if (angle < -180f) angle += 360f;
        return Mathf.Clamp(angle, min, max);
    }

    public void SetTargetPosition(Vector3 pos)
    {
        _target = pos;
        // Moves ObjectsTransform to the same point as the orbit centre, so that field has to be
        // assigned before this is called.
        ObjectsTransform.position = pos;
    }

    public void ExitCloseUp()
    {
        if (CloseUpRenderer.Instance.InCloseUp)
        {
            CloseUpRenderer.Instance.ExitCloseUp();
        }
    }

    bool isPointerBlocked()
    {
        return BoardRaycaster.IsOverUI;
    }

    public void RotationModifier()
    {
        // Each mouse entry point drops its input while BoardRaycaster.IsOverUI is true.
        if (isPointerBlocked()) return;
        _rotModifier = true;
    }

    public void MouseRotation(float input)
    {
        if (isPointerBlocked()) return;
        _rot = input;
    }

    public void TiltModifier()
    {
        if (isPointerBlocked()) return;
        _tiltModifier = true;
    }

    public void MouseTilt(float input)
    {
        if (isPointerBlocked()) return;
        _tilt = input;
    }

    public void MouseZoom(float input)
    {
        if (isPointerBlocked()) return;
        Zoom(input);
    }

    /// <summary>
    /// Stores the amount with no pointer check, unlike MouseZoom; the private Zoom() consumes it on
    /// the next LateUpdate.
    /// </summary>
    public void Zoom(float input)
    {
        _zoom = input;
    }
}
