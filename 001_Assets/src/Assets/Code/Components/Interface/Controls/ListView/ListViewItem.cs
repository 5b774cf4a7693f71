/*
 * Adds nothing to ViewElement and exists only as its own component type.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Code.Components.Interface.Controls.ListView
{
    public class ListViewItem : ViewElement
    {

    }
}
