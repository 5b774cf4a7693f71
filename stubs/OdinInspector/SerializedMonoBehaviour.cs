// Stand-in for the Odin serializer's SerializedMonoBehaviour (Sirenix.OdinInspector), which no
// registry serves: a MonoBehaviour whose fields Odin serializes beyond what the engine can. With
// no asset files to load, it is a plain MonoBehaviour.
using UnityEngine;

namespace Sirenix.OdinInspector
{
	/// <summary>
	/// A MonoBehaviour whose dictionaries and other fields the editor saves through Odin.
	/// </summary>
	public class SerializedMonoBehaviour : MonoBehaviour
	{
	}
}
