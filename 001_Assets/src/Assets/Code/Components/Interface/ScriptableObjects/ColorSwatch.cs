/*
 * Asset holding a single color, white by default, that schemes reference as an asset.
 */
using UnityEngine;

namespace Assets.Code.Components.Interface.ScriptableObjects
{
  [CreateAssetMenu(fileName = "ColorSwatch", menuName = "Styles/ColorSwatch", order = 3)]
  public class ColorSwatch : ScriptableObject
  {
    public Color Color = Color.white;
  }
}
