/*
 * Declares an empty MonoBehaviour with no fields or behavior of its own.
 */
using UnityEngine;

namespace Assets.Code.Components.UI___New.World_Space
{
	public class FleetBillboard : MonoBehaviour
	{

	}
}
