using System;
using TMPro;
using UnityEngine;

namespace Assets.Code.Components.Interface
{
    /// <summary>
    /// Tooltip with a header and a body; while it is toggled on, Updater rewrites the body every
    /// frame.
    /// </summary>
    public class ToolTip : ViewElementFade
    {
        [Header("Tool Tip")]
        public TextMeshProUGUI Header;
        public TextMeshProUGUI Body;

        public Func<string> Updater;

        public override void Update()
        {
            if (ToggledOn && Updater != null)
                Body.text = Updater();
        }
    }
}
