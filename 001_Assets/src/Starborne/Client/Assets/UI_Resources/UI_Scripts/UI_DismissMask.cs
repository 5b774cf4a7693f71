/*
 * Asks the UI_PanelManager singleton to dismiss the panels of SortingLayer when Dismiss is called.
 */
using Assets.UI_Resources.UI_Scripts;
using UnityEngine;

namespace Starborne.Client.Assets.UI_Resources.UI_Scripts
{
    public class UI_DismissMask : MonoBehaviour
    {
        public UI_Manager.SortingLayers SortingLayer;

        public void Dismiss()
        {
            SingletonMonoBehaviour<UI_PanelManager>.Instance.Dismiss(SortingLayer);
        }
    }
}
