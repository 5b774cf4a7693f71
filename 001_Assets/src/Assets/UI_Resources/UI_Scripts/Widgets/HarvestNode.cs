/*
 * Stores the board hex position for a harvest node object.
 */
using Prosper;
using UnityEngine;

namespace Assets.UI_Resources.UI_Scripts.Widgets
{
    public class HarvestNode : MonoBehaviour
    {
        public HexIndex Position { get; set; }
    }
}
