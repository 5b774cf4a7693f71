/*
 * List entry for one buildable structure type: Setup stores the type and shows its localized name,
 * and the presenter reads Type and Toggle back.
 */
using Assets.Code.Components.Interface;
using Prosper.GamePieces.Structures;
using Prosper.Localization;
using TMPro;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts.Panels.BuildStructure
{
  public class StructureListItem : ViewElementFade
  {
    public TextMeshProUGUI StructureName;
    public ToggleCustom Toggle;

    public StructureType Type;

    public void Setup( StructureType type, bool isUnlocked = true )
    {
      Type = type;
      StructureName.text = Localize.StructureName( type );
    }
  }
  
}
