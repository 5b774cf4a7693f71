using System;

namespace Assets.Code.Components.Interface
{
  /// <summary>
  /// Inspector config of a child view element that AViewElement.PopulateChildViewElement creates:
  /// whether it is used and the prefab it is made from.
  /// </summary>
  [Serializable]
  public class ChildViewElement
  {
    public bool Use = true;
    public AViewElement Prefab;
  }
}
