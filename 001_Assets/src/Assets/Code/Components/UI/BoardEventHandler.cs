/*
 * Turns pointer input on the map into board actions. A press records the hex cell under the
 * pointer for the left or right button, and the release acts only if the pointer is still over
 * that same cell. A left release dismisses the cell menu, then reports a double click, confirms a
 * pending fleet send, or selects the cell; a right release cancels any fleet operation and opens
 * the cell menu there. A drag clears both recorded cells, so a press that becomes a drag produces
 * no click. The press, release, drag and scroll handlers first check the UI_Manager flag that can
 * block board interaction.
 */
namespace Assets.Code.Components.UI {
using Assets.UI_Resources.UI_Scripts;
using Assets.UI_Resources.UI_Scripts.Handlers;
using Prosper;
using Prosper.UI;
using DravaRix.UnityExtensions;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Handles events specifically for the board itself,
/// mouse events that have been identified as 'Board',
/// or unhandled Pointer events.
/// </summary>
public class BoardEventHandler : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IDragHandler, IScrollHandler {
	/// <summary>
	/// Static, so shared by every instance: set true when a press lands on the map and false on any
	/// release or on a press off the map.
	/// </summary>
	public static bool HasInteraction = true;
	/// <summary>
	/// Seconds between successive left-click clickTime values; with 0.3, clicks at 10.0 and 10.2
	/// differ by 0.2 and count as a double click.
	/// </summary>
	public float DoubleClickTimeThreshold = .3f;

	private float _previousClickTime;
	/// <summary>
	/// Cells captured at press time; HexIndex.Unknown means no click is pending for that button.
	/// </summary>
	private HexIndex _left, _right;

	public void OnPointerEnter(PointerEventData eventData) {
	}

	public void OnPointerExit(PointerEventData eventData) {
	}

	public void OnPointerDown(PointerEventData eventData) {
		if(!BoardRaycaster.PointingAtMap) {
			HasInteraction = false;
			return;
		}
		HasInteraction = true;
		if (SingletonSerializedMonoBehaviour<UI_Manager>.Instance.PreventBoardInteractions) {
			Debug.Log("Board Interactions are Disabled from the UI_Manager");
			return;
		}
		switch(eventData.button) {
			case PointerEventData.InputButton.Left:
				if (!SingletonSerializedMonoBehaviour<UI_Manager>.Instance.PreventCustomLeftClickInteractions) {
					_left = BoardRaycaster.PointerHexIndex;
				}
				else { _left = HexIndex.Unknown; Debug.Log("Custom Left Click Interactions are Disabled from the UI_Manager"); }
				break;
			case PointerEventData.InputButton.Right:
				if (!SingletonSerializedMonoBehaviour<UI_Manager>.Instance.PreventCustomRightClickInteractions)
					{ _right = BoardRaycaster.PointerHexIndex; }
				else { Debug.Log("Custom Right Click Interactions are Disabled from the UI_Manager"); }
				break;
		}
	}

	public void OnPointerUp(PointerEventData eventData) {
		HasInteraction = false;
		if(!BoardRaycaster.PointingAtMap) return;
		if (SingletonSerializedMonoBehaviour<UI_Manager>.Instance.PreventBoardInteractions) {
			Debug.Log("Board Interactions are Disabled from the UI_Manager");
			return;
		}
		

		if(eventData.button == PointerEventData.InputButton.Left) {
			if(BoardRaycaster.PointerHexIndex != _left) return;

			CellMenuHandler.Instance.DismissMenuAnchor();

			// Only a left release that passed the checks above updates _previousClickTime, so a
			// double click needs two such releases within the threshold.
			if(eventData.clickTime - _previousClickTime < DoubleClickTimeThreshold) {
				CellSelectionHandler.Instance.OnMapDoubleClicked(_left);
			}
			else if(FleetOperationHandler.Instance.HasActiveOperation) {
				FleetOperationHandler.Instance.ConfirmSend();
			}
			else {
				CellSelectionHandler.Instance.OnMapLeftClicked(_left);
			}

			_previousClickTime = eventData.clickTime;
		}
		else if(eventData.button == PointerEventData.InputButton.Right) {
			if(BoardRaycaster.PointerHexIndex != _right) return;
			if (SingletonSerializedMonoBehaviour<UI_Manager>.Instance.PreventCustomRightClickInteractions) {
				Debug.Log("Custom Right Click Interactions are Disabled from the UI_Manager");
				return;
			}
			if(FleetOperationHandler.Instance.HasActiveOperation) {
				FleetOperationHandler.Instance.ResetOperations();
			}
			CellMenuHandler.Instance.OpenMenuAt(_right);
		}
	}

	public void OnDrag(PointerEventData eventData) {
		if (SingletonSerializedMonoBehaviour<UI_Manager>.Instance.PreventBoardInteractions) {
			Debug.Log("Board Interactions are Disabled from the UI_Manager");
			return;
		}
		_left = _right = HexIndex.Unknown;
	}

	public void OnScroll(PointerEventData eventData) {
		if (SingletonSerializedMonoBehaviour<UI_Manager>.Instance.PreventBoardInteractions) {
			Debug.Log("Board Interactions are Disabled from the UI_Manager");
			return;
		}
	}
}
}
