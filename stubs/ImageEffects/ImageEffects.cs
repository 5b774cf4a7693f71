// Stand-in for the standard image effects' bloom (UnityStandardAssets.ImageEffects
// BloomOptimized), which no registry serves: a camera effect that keeps its settings; nothing is
// drawn.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	/// <summary>
	/// Makes the bright parts of the camera image glow.
	/// </summary>
	public class BloomOptimized : MonoBehaviour
	{
	}
}
