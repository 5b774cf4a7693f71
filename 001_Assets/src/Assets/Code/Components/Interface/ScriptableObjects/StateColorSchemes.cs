/*
 * A color scheme table indexed by display layer and display mode. The constructors build one
 * LayerColorSchemes for each DisplayLayerType value and, inside each, one ModeColorScheme for each
 * DisplayModeType value, in the order Enum.GetValues returns them. GetScheme and Override then
 * index by the enum's integer value, which reaches the matching entry only when the values run 0,
 * 1, 2 with no gaps.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Assets.Code.Components.Interface.ScriptableObjects
{
  [CreateAssetMenu( fileName = "StateColorSchemes", menuName = "Styles/StateColorSchemes", order = 1 )]
  public class StateColorSchemes : ScriptableObject
  {
    public LayerColorSchemes[] Layers;

    public StateColorSchemes()
    {
      var layers = Enum.GetValues( typeof( DisplayLayerType ) ).OfType<DisplayLayerType>().ToArray();
      var numberOfLayers = layers.Length;

      Layers = new LayerColorSchemes[numberOfLayers];

      for ( var i = 0; i < numberOfLayers; i++ )
        Layers[i] = new LayerColorSchemes { LayerType = layers[i] };
    }

    public ColorScheme GetScheme( DisplayLayerType layer, DisplayModeType mode )
    {
      // Example: a layer value of 2 and a mode value of 1 read Layers[2].Modes[1].
      return Layers[(int)layer].Modes[(int)mode].ColorScheme;
    }

    public bool Override( DisplayLayerType layer, DisplayModeType mode)
    {
      return Layers[(int)layer].Modes[(int)mode].OverrideInChildren;
    }
  }

  [Serializable]
  public class LayerColorSchemes
  {
    public DisplayLayerType LayerType;
    public ModeColorScheme[] Modes;

    public LayerColorSchemes()
    {
      var modes = Enum.GetValues(typeof(DisplayModeType)).OfType<DisplayModeType>().ToArray();
      var numberOfmodes = modes.Length;

      Modes = new ModeColorScheme[numberOfmodes];

      for (var i = 0; i < numberOfmodes; i++)
      {
        Modes[i] = new ModeColorScheme {  ModeType = modes[i] };
      }
    }
  }

  [Serializable]
  public class ModeColorScheme
  {
    public DisplayModeType ModeType;
    public bool OverrideInChildren;
    public ColorScheme ColorScheme;
  }
}
