/*
 * Holds sprites and colours for expandable bars and forwards toggle requests to the given
 * IExpandable.
 */
using UnityEngine;


public class ExpandableController : MonoBehaviour
{
    public Sprite BarBackground;

    public Sprite CollapsedSprite;
    public Sprite ExpandedSprite;

    public Color ExpandedColor;
    public Color CollapsedColor;

    public void Toggle(IExpandable expandable)
    {
        expandable.ToggleContent();
    }

}
