/*
 * Component that also runs in edit mode, with a configurable starting depth index.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class CameraRenderOrderFromHierarchy : MonoBehaviour
{
	private Camera[]	_cameras;

    public int StartDepthIndex;

	protected void Update()
	{
	}
}
