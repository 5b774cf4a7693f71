/*
 * Orbits the object around target at a fixed distance, while arrow and page keys move the target
 * itself. LateUpdate adds right-mouse drag to two spin velocities, applies them to yaw and pitch,
 * clamps pitch, then places the object distance units from the target along the new rotation. The
 * velocities then decay, so the orbit coasts to a stop after the button is released.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/Mouse Orbit with zoom")]
public class MouseOrbit : MonoBehaviour
{

    public Transform target;
    public float distance = 5.0f;
    public float xSpeed = 120.0f;
    public float ySpeed = 120.0f;

    public float PanSpeed = 10;

    public float yMinLimit = -20.0f;
    public float yMaxLimit = 80.0f;

    public float smoothTime = 2f;

    private float rotationYAxis = 0.0f;
    private float rotationXAxis = 0.0f;

    private float velocityX = 0.0f;
    private float velocityY = 0.0f;

    void Start()
    {
        Vector3 angles = transform.eulerAngles;
        rotationYAxis = angles.y;
        // Euler x comes as 0..360; a value near 360 is a small negative pitch.
        rotationXAxis = angles.x > 180f ? angles.x - 360f : angles.x;

        // Make the rigid body not change rotation
        if (GetComponent<Rigidbody>())
        {
            GetComponent<Rigidbody>().freezeRotation = true;
        }
    }

    void LateUpdate()
    {
        if (target)
        {
            // The pan step scales with frame time, so PanSpeed is in units per second: 10 at 60
            // fps moves about 0.167 per frame.
            var panBy = Time.deltaTime * this.PanSpeed;
            if (Input.GetKey(KeyCode.LeftArrow))
                this.target.transform.position -= Vector3.right * panBy;

            if (Input.GetKey(KeyCode.RightArrow))
                this.target.transform.position += Vector3.right * panBy;

            // Up arrow moves the target toward -Z and down arrow toward +Z.
            if (Input.GetKey(KeyCode.UpArrow))
                this.target.transform.position -= Vector3.forward * panBy;

            if (Input.GetKey(KeyCode.DownArrow))
                this.target.transform.position += Vector3.forward * panBy;

            if (Input.GetKey(KeyCode.PageDown))
                this.target.transform.position -= Vector3.up * panBy;

            if (Input.GetKey(KeyCode.PageUp))
                this.target.transform.position += Vector3.up * panBy;

            if (Input.GetMouseButton(1))
            {
                // Mouse movement adds to velocity rather than angle, which gives the orbit
                // momentum; the fixed 0.02 factor does not depend on frame time.
                velocityX += xSpeed * Input.GetAxis("Mouse X") * 0.02f;
                velocityY += ySpeed * Input.GetAxis("Mouse Y") * 0.02f;
            }

            rotationYAxis += velocityX;
            // Horizontal motion drives yaw; vertical motion drives pitch with its sign inverted.
            rotationXAxis -= velocityY;

            // Despite their names, yMinLimit and yMaxLimit bound the pitch (x rotation), by
            // default from -20 to 80 degrees.
            rotationXAxis = ClampAngle(rotationXAxis, yMinLimit, yMaxLimit);

            Quaternion fromRotation = Quaternion.Euler(rotationXAxis, rotationYAxis, 0);
            Quaternion rotation = fromRotation;

            Vector3 negDistance = new Vector3(0.0f, 0.0f, -distance);
            // Rotating (0,0,-distance) puts the object behind the target along its own forward
            // axis, so it faces the target: with no rotation and distance 5 it sits 5 units below
            // the target on Z.
            Vector3 position = rotation * negDistance + target.position;

            transform.rotation = rotation;
            transform.position = position;

            // Each frame keeps 1 - deltaTime*smoothTime of the velocity: smoothTime 2 at 60 fps
            // removes about 3.3% per frame.
            velocityX = Mathf.Lerp(velocityX, 0, Time.deltaTime * smoothTime);
            velocityY = Mathf.Lerp(velocityY, 0, Time.deltaTime * smoothTime);
        }
    }

    /// <summary>
    /// Wraps at most one turn before clamping: -370 becomes -10 and then lies within the default
    /// -20..80 range.
    /// </summary>
    public static float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360F)
            angle += 360F;
        if (angle > 360F)
            angle -= 360F;
        return Mathf.Clamp(angle, min, max);
    }
}
