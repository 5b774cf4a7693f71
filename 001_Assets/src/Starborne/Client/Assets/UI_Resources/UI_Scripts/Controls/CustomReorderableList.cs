/*
 * Makes the reorderable list use the canvas held by UI_Manager's instance, returned from its
 * GetCanvas override.
 */
using Assets.UI_Resources.UI_Scripts;
using UnityEngine;
using UnityEngine.UI.Extensions;
// ReSharper disable once CheckNamespace

namespace Starborne.Client.Assets.UI_Resources.UI_Scripts.Controls
{
    public class CustomReorderableList : ReorderableList
    {
        public override Canvas GetCanvas()
        {
            return UI_Manager.Instance.Canvas;
        }
    }
}
