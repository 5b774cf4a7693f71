/*
 * Shows a fleet's ship count and icon in an event window, keeping a transparent placeholder sprite
 * in place until the ship artwork callback supplies the real one.
 */
using UnityEngine;
using UnityEngine.UI;

using TMPro;

using Prosper;

public class EventWindowFleet : MonoBehaviour
{
    [Header("References")]
    public Image           Icon;
    public TextMeshProUGUI CountLabel;

    public void Setup(Fleet unit)
    {
        Icon.sprite = SingletonSerializedMonoBehaviour<UIImageHandler>.Instance.GenericTransparentSprite;
        SingletonSerializedMonoBehaviour<UIImageHandler>.Instance.GetShipArtwork(unit.Type, delegate(Sprite sprite)
        {
            Icon.sprite = sprite;

            return;
        });

        CountLabel.text = unit.Count.ToString();
    }
}
