/*
 * Declares an empty MonoBehaviour; in the code shown, it is used only as a handler parameter type
 * in CellMenuPresenter.
 */
using Assets.Code.Components.Object_Pools;
using Assets.UI_Resources.UI_Scripts.Panels;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.UI_Resources.UI_Scripts.Widgets {
    public class VerticalMenuElementPresenter : MonoBehaviour {
    }
}
