/*
 * Asset grouping the color swatches used for fills, borders, blurs and tints, plus a default
 * ColorBlock swatch. Each field references a swatch asset, so several schemes can share one
 * swatch.
 */
using UnityEngine;

namespace Assets.Code.Components.Interface.ScriptableObjects
{
  [CreateAssetMenu(fileName = "ColorScheme", menuName = "Styles/ColorScheme", order = 2)]
	public class ColorScheme : ScriptableObject
  {
	  public ColorSwatch Primary;
    public ColorSwatch Secondary;
    public ColorSwatch Ternary;
    public ColorSwatch Positive;
    public ColorSwatch Negative;
    public ColorSwatch Domain;
    public ColorSwatch Military;
    public ColorSwatch Industrial;

    public ColorSwatch BorderPrimary;
    public ColorSwatch BorderSecondary;    

    public ColorSwatch NeutralBlur;
    public ColorSwatch ColoredBlur;

    public ColorSwatch Tinted;

    public ColorBlockSwatch DefaultColorBlock;    
	}
}
