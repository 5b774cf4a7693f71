/*
 * Rotates the attached camera. While the right mouse button is held, each frame turns it by a
 * rotation from the current mouse ray back toward the ray at drag start. After release, that
 * rotation keeps turning it and decays by VelocitySustain. When RandomSpeed is above zero, a
 * slowly steered random rotation is added.
 */
using UnityEngine;
using DravaRix;
using DravaRix.UnityExtensions;

[RequireComponent(typeof(Camera))]
/// <summary>
/// Allows the user to rotate the camera by dragging the mouse while holding down the right mouse button.
/// </summary>
public class SimpleCameraRotator : MonoBehaviour {

	[Range(0f, 1f)]
	public float VelocitySustain = 0.95f;
	[Range(0f, 1f)]
	public float Smooth = 0.1f;
	[Range(0, 0.01f)]
	public float RandomSpeed;
	[Range(0.01f, 1f)]
	public float Randomness = 0.1f;
	[Range(0.95f, 1f)]
	public float RandomSustain = 0.98f;
	public float RandomAccel = 0.0001f;

	private Vector3 _dragStartDir;
	private bool _dragging;
	private Camera _cam;
	private Quaternion _velocity = Quaternion.identity;
	private Quaternion _randomVelocity = Quaternion.identity;
	private Vector3 _randomTarget = Vector3.forward;

	void Awake () {
		_cam = GetComponent<Camera>();
	}

	void Update () {
		float dt = Time.smoothDeltaTime;
		if (Input.GetMouseButton(1)) {
			Vector3 dir = _cam.ScreenPointToRay(Input.mousePosition).direction;
			// The first held frame only records the start direction and resets both velocities to
			// identity, applying no rotation that frame.
			if (!_dragging) {
				_dragging = true;
				_dragStartDir = dir;
				_velocity = _randomVelocity = Quaternion.identity;
			}
			else {
				_velocity = _randomVelocity = XQuaternion.Multiply(Quaternion.FromToRotation(dir, _dragStartDir), Smooth);
				transform.rotation = XQuaternion.Multiply(_velocity, dt) * transform.rotation;
			}
		}
		else {
			_dragging = false;
			_velocity = XQuaternion.Multiply(_velocity, Mathf.Pow(VelocitySustain, dt.Clamp()));
			transform.rotation = XQuaternion.Multiply(XQuaternion.Multiply(_randomVelocity, RandomSpeed) * _velocity, dt) * transform.rotation;
			if (RandomSpeed > 0) {
				Vector3 v = transform.forward;
				// A new random target is picked once the forward direction comes within
				// 180*Randomness degrees of it, for example within 18 degrees at Randomness 0.1.
				if (Vector3.Angle(v, _randomTarget) < 180f * Randomness) {
					_randomTarget = Random.onUnitSphere;
				}
				_randomVelocity = Quaternion.RotateTowards(_randomVelocity, Quaternion.FromToRotation(v, _randomTarget), RandomAccel * dt);
				_randomVelocity = XQuaternion.Multiply(_randomVelocity, Mathf.Pow(RandomSustain, dt.Clamp()));
			}
		}
	}
}
