/*
 * A serializable group of sprites, images and text components that SetColor paints with one
 * colour, skipping null or destroyed entries. Clean removes empty slots and repeated entries from
 * each array.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class UI_ColorObjects {
    /// <summary>
    /// Arrays start empty instead of null, so the foreach loops in SetColor work on a fresh
    /// instance.
    /// </summary>
    public SpriteRenderer[] SpriteRenderers = new SpriteRenderer[0];
    public Image[] Images = new Image[0];
    public TextMeshPro[] Texts = new TextMeshPro[0];
    public TextMeshProUGUI[] Texts_UI = new TextMeshProUGUI[0];

    public void SetColor(Color color, bool forceAlpha = false, float alpha = 1f) {
        // forceAlpha replaces the incoming alpha, so (1, 0, 0, 0.3) with the default alpha of 1
        // becomes (1, 0, 0, 1).
        if (forceAlpha) {
            color = new Color(color.r, color.g, color.b, alpha);
        }

        foreach (var spriteRenderer in SpriteRenderers) {
            if (spriteRenderer) {
                spriteRenderer.color = color;
            }
        }

        foreach (var image in Images) {
            if (image) {
                image.color = color;
            }
        }

        foreach (var text in Texts) {
            if (text) {
                text.color = color;
            }
        }

        foreach (var text in Texts_UI) {
            if (text) {
                text.color = color;
            }
        }
    }

    public void Clean() {
        // Nulls are filtered before Distinct, and Distinct keeps the first occurrence of each
        // entry in its original order.
        SpriteRenderers = SpriteRenderers.Where(x => x != null).Distinct().ToArray();
        Images = Images.Where(x => x != null).Distinct().ToArray();
        Texts = Texts.Where(x => x != null).Distinct().ToArray();
        Texts_UI = Texts_UI.Where(x => x != null).Distinct().ToArray();
    }
}
