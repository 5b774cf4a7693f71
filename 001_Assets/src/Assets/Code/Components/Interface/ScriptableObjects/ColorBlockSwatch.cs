/*
 * Asset storing one UI ColorBlock, the per-state tint colors a selectable control uses.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Components.Interface.ScriptableObjects
{
  [CreateAssetMenu(fileName = "ColorBlockSwatch", menuName = "Styles/ColorBlockSwatch", order = 4)]
  public class ColorBlockSwatch : ScriptableObject
  {
    public ColorBlock ColorBlock;
  }  
}
