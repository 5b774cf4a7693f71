// Stand-in for the radial blur image effect (RadialBlur, in the global namespace, where the
// camera scripts name it without a using), which no registry serves: a camera effect that keeps
// its settings; nothing is drawn.
using UnityEngine;

/// <summary>
/// Blurs the camera image outwards from the centre, the more the faster the camera moves.
/// </summary>
public class RadialBlur : MonoBehaviour
{
	public float RawAcceleration;
}
