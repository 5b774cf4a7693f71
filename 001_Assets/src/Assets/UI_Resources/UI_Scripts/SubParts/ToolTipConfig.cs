/*
 * Declares a MonoBehaviour with no members, so attaching it adds no behaviour.
 */
using UnityEngine;

namespace Assets.UI_Resources.UI_Scripts.SubParts
{
    public class ToolTipConfig : MonoBehaviour
    {
    }

}
