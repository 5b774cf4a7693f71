/*
 * Base for fading alliance sub-panels, set up with or without an alliance id.
 */
using Assets.Code.Components.Interface;

namespace Assets.UI_Resources.UI_Scripts.Panels.SubPanels
{
    public abstract class AAllianceSubPanel : ViewElementFade
    {
        public abstract void Setup();
        public abstract void Setup(int allianceId);
    }
}
