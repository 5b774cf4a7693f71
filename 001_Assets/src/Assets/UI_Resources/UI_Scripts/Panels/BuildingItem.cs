/*
 * Holds references to the icon, name and level texts, and the lock icon of a building entry,
 * grouped under a "UI Elements" inspector header.
 */
using Assets.Code.Components.Interface;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
  public class BuildingItem : ViewElement
  {
    [Header( "UI Elements" )]
    public Image BuildingIcon;
    public TMPro.TextMeshProUGUI BuildingName;
    public TMPro.TextMeshProUGUI BuildingLevel;
    public Image LockedIcon;
  }
}
