/*
 * Shows a DynamicResource's four amounts as whole numbers in four labels.
 */
using TMPro;
using Prosper;
using Prosper.Layout;
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class ResourceModule : MonoBehaviour, IModule<DynamicResource>
{
    public TextMeshProUGUI Labor;
    public TextMeshProUGUI Metal;
    public TextMeshProUGUI Gas;
    public TextMeshProUGUI Crystal;

    private DynamicResource _resource;

    void UpdateData()
    {
        Labor.text = _resource.Deuterium.ToString();
        Metal.text = _resource.Metals.ToString();
        Gas.text = _resource.Gases.ToString();
        Crystal.text = _resource.Crystals.ToString();
    }

    public DynamicResource Data
    {
        get
        {
            return _resource;
        }
        set
        {
            // The labels are written from the int-cast copy, then the original value is stored
            // back. Data therefore returns what was assigned, while the labels show truncated
            // numbers.
            _resource = value.Transformed(x => (int)x);
            UpdateData();
            _resource = value;
        }
    }
}
