/*
 * Replaces the system cursor with CursorTexture at Start, using CursorOffset as the hotspot; the
 * context menu entry reapplies it.
 */
using UnityEngine;

namespace Assets.UI_Resources.UI_Scripts
{
    public class UI_Cursor : MonoBehaviour
    {
        [Header("Hover Tooltip")] public Texture2D CursorTexture;

        public Vector2 CursorOffset;

        public bool ForceSoftware;

        protected void Start()
        {
            SetCursor();
        }

        [ContextMenu("Set Cursor")]
        private void SetCursor()
        {
            // ForceSoftware draws the cursor in software; Auto lets the platform use a hardware
            // cursor where it can.
            var mode = ForceSoftware ? CursorMode.ForceSoftware : CursorMode.Auto;
            Cursor.SetCursor(CursorTexture, CursorOffset, mode);
        }
    }
}
