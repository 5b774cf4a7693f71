// Stand-in for the Amplify Color grading effect (AmplifyColorEffect), which no registry serves:
// a camera effect grading the image by a look-up texture, blended towards a second one by
// BlendAmount. It keeps its settings; nothing is drawn.
using UnityEngine;

/// <summary>
/// Colour grading of the camera image by a look-up texture.
/// </summary>
public class AmplifyColorEffect : MonoBehaviour
{
	public Texture LutTexture;

	public Texture LutBlendTexture;

	/// <summary>
	/// How far the grading has moved from LutTexture to LutBlendTexture, 0 to 1.
	/// </summary>
	public float BlendAmount;
}
