/*
 * Writes a given debug string into a TextMeshPro label, while DebugDetails decides whether it is
 * shown.
 */
using TMPro;
using UnityEngine;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class DebugDetailsPanel : MonoBehaviour
    {
        public TextMeshProUGUI Details;

        public void Setup(string details)
        {
            Details.text = details;
        }
    }
}
