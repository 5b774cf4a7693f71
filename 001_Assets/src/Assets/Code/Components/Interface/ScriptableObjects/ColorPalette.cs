/*
 * Asset holding an ordered set of colors; the array starts empty rather than null.
 */
using UnityEngine;

namespace Assets.Code.Components.Interface.ScriptableObjects
{
  [CreateAssetMenu(fileName = "ColorPalette", menuName = "Styles/ColorPalette", order = 4)]
  public class ColorPalette : ScriptableObject
  {
    public Color[] Colors = new Color[0];
  }
}
