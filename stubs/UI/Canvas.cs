// Stand-in for the engine's canvas-side UI components (UnityEngine.UI CanvasScaler,
// GraphicRaycaster): settings only, as nothing is drawn and no pointer is read.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>
	/// Scales the canvas's UI.
	/// </summary>
	[RequireComponent(typeof(Canvas))]
	public class CanvasScaler : UIBehaviour
	{
		public float scaleFactor { get; set; } = 1f;
	}

	/// <summary>
	/// Finds the canvas's graphics under the pointer; with no pointer read, it finds none.
	/// </summary>
	[RequireComponent(typeof(Canvas))]
	public class GraphicRaycaster : BaseRaycaster
	{
		public override Camera eventCamera
		{
			get { return null; }
		}

		public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
		{
		}
	}
}
