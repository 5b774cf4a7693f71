/*
 * Asset pairing a prefab with an Override flag; it holds data and has no behavior.
 */
using UnityEngine;

namespace Assets.Code.Components.Interface.ScriptableObjects
{
	[CreateAssetMenu( fileName = "StyleScheme", menuName = "Styles/StyleScheme", order = 1 )]
	public class StylingScheme : ScriptableObject
	{
		public GameObject Prefab;
		public bool Override;
	}
}
