/*
 * Scene singleton that gives view code one StateColorSchemes asset for each of five named display
 * layers, set in the Inspector.
 */
using Assets.Code.Components.Interface.ScriptableObjects;

namespace Assets.Code.Components.Interface
{
  public class UI_DefaultSchemes : SingletonMonoBehaviour<UI_DefaultSchemes>
  {
    public StateColorSchemes GodLayerColorScheme;
    public StateColorSchemes AllianceLayerColorScheme;
    public StateColorSchemes WarMapLayerColorScheme;
    public StateColorSchemes BoardLayerColorScheme;
    public StateColorSchemes StationLayerColorScheme;
  }
}
