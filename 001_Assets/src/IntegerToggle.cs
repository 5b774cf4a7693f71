/*
 * Pairs a label and an integer value with a custom toggle; IsOn and Group read and write straight
 * through to that toggle.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class IntegerToggle : MonoBehaviour
{
    public TextMeshProUGUI Label;
    public int Value;

    public ToggleCustom Toggle;

    public bool IsOn { get { return Toggle.isOn; } set { Toggle.isOn = value; } }
    public ToggleGroupCustom Group { get { return Toggle.group; } set { Toggle.group = value; } }
}
